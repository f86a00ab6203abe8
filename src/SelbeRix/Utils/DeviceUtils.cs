using UnityEngine;

namespace SelbeRix.Utils
{
	/// <summary>The device's ids, kept in PlayerPrefs so they stay the same between runs.</summary>
	public static class DeviceUtils
	{
		private const string DeviceInfoKey = "selberix_device_info";

		/// <summary>
		/// Read once, on first use. Without a stored value "{}" gives null ids and false.
		/// </summary>
		public static DeviceInfo deviceInfo = JsonUtility.FromJson<DeviceInfo>(PlayerPrefs.GetString(DeviceInfoKey, "{}"));

		public static void SaveDeviceInfo()
		{
			PlayerPrefs.SetString(DeviceInfoKey, JsonUtility.ToJson(deviceInfo));
		}
	}
}
