/*
 * Gives the Android values for IDeviceService: device identifiers, phone or tablet class, country,
 * and model and OS strings. DeviceId and GoogleAdId are stored in the shared
 * DeviceUtils.deviceInfo and saved with DeviceUtils.SaveDeviceInfo the first time each is found,
 * so later calls reuse the saved value. DeviceUuid and CountryCode are cached only in fields of
 * this instance.
 */
using System;
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Utils;

namespace SelbeRix.Device.Android
{
	public class DeviceService : IDeviceService {
		
		private string deviceUuid = "";
		private string countryCode = null;
		
		public DeviceService() {
			Debug.Log("[dev]:IDeviceService: Android");
		}
		
		public string DeviceId {
			get {
				// Fallback order is the Android device ID, then "S" plus the ad ID, then a
				// generated random ID; saving means this runs only while the stored value is
				// empty.
				if( string.IsNullOrEmpty(DeviceUtils.deviceInfo.DeviceId) ) {
					DeviceUtils.deviceInfo.DeviceId = CodingUtils.ReplaceNoneHex(AndroidUtils.GetDeviceId());
					
					// Utilise Google Ad ID comme base d'identifiant, on ajoute un "S" au début pour éviter un uuid unique
					if( CodingUtils.IsStringNullEmptyOrAllZero(DeviceUtils.deviceInfo.DeviceId) ) {
						string googleAdvertiseID = CodingUtils.ReplaceNoneHex(AndroidUtils.GetGoogleAdvertiseID());
						if(!CodingUtils.IsStringNullEmptyOrAllZero(googleAdvertiseID)) DeviceUtils.deviceInfo.DeviceId = string.Format("S{0}",googleAdvertiseID);
						else DeviceUtils.deviceInfo.DeviceId = CodingUtils.GenerateRandomId();
					}
					
					DeviceUtils.SaveDeviceInfo();
				}
				
				return DeviceUtils.deviceInfo.DeviceId;
			}
		}
		
		public string DeviceUuid {
			get {
				// An empty result is not kept, so every call asks again until a non-empty ID comes
				// back.
				if( String.IsNullOrEmpty(deviceUuid) ) deviceUuid = AndroidUtils.GetGoogleAdvertiseID();
				
				return deviceUuid;
			}
		}
		
		public string GoogleAdId {
			get {
				if( string.IsNullOrEmpty(DeviceUtils.deviceInfo.GoogleAdId) ) {
					DeviceUtils.deviceInfo.GoogleAdId = CodingUtils.ReplaceNoneHex(AndroidUtils.GetGoogleAdvertiseID());
					// An all-zero ad ID becomes a random ID, so GoogleAdId need not be a real
					// advertising ID.
					if(CodingUtils.IsStringNullEmptyOrAllZero(DeviceUtils.deviceInfo.GoogleAdId)) {
						DeviceUtils.deviceInfo.GoogleAdId = CodingUtils.GenerateRandomId();
					}
					
					DeviceUtils.SaveDeviceInfo();
				}
				
				return DeviceUtils.deviceInfo.GoogleAdId;
			}
		}

		public int DeviceType {
			get {
				// Dividing pixels by dpi gives inches, for example 2560 px at 320 dpi is 8, which
				// returns 2 (tablet). 1080 px at 420 dpi is about 2.6, which returns 1 (phone). A
				// dpi of 0 skips the division and counts as a phone.
				if( Screen.dpi > 0 && (Screen.width/Screen.dpi > 5 || Screen.height/Screen.dpi > 5) ) { 	// Tablette
					return 2;
				} else { 																// Téléphone
					return 1;
				}
			}
		}
		
		public string CountryCode {
			get {
				if(String.IsNullOrEmpty(countryCode)) countryCode = AndroidUtils.GetCountryCode();
				return countryCode;
			}
		}

		public int ElapsedRealtime {
			get {
				return AndroidUtils.GetElapsedRealtime();
			}
		}

		public bool IsTestDevice {
			get {
				return DeviceUtils.deviceInfo.IsTestDevice;
			}
		}

		public void SetDeviceTest() {
			// Saves only when the flag changes, so repeated calls do not rewrite stored info.
			if(!DeviceUtils.deviceInfo.IsTestDevice) {
				DeviceUtils.deviceInfo.IsTestDevice = true;
				DeviceUtils.SaveDeviceInfo();
			}
		}
		
		public string DeviceModel {
			get {
				return SystemInfo.deviceModel;
			}
		}
		
		public int DeviceModelClass {
			get {
				return DeviceType;
			}
		}
		
		public string OSVersion {
			get {
				return SystemInfo.deviceModel + " " + SystemInfo.operatingSystem;
			}
		}
	}
}
