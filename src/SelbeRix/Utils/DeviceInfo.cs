/*
 * Device ids and a test flag; Serializable so JsonUtility can store it.
 */
using System;

namespace SelbeRix.Utils
{
	[Serializable]
	public class DeviceInfo
	{
		public string DeviceId;
		public string GoogleAdId;
		public bool IsTestDevice;
	}
}
