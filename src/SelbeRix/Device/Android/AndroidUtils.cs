using RalbeVex.Private;

namespace SelbeRix.Device.Android
{
	/// <summary>The Android device's native info; RalbeVex's AY_Android already makes these calls.</summary>
	public static class AndroidUtils {

		/// <summary>
		/// Nothing is cached here; DeviceService keeps the results.
		/// </summary>
		public static string GetDeviceId() {
			return AY_Android.GetDeviceId();
		}

		public static string GetGoogleAdvertiseID() {
			return AY_Android.GetDeviceUuid();
		}

		public static string GetCountryCode() {
			return AY_Android.GetCountryCode();
		}

		public static int GetElapsedRealtime() {
			return AY_Android.GetElapsedRealtime();
		}
	}
}
