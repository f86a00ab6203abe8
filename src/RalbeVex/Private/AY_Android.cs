/*
 * Calls into Android Java code through Unity's AndroidJavaClass and AndroidJavaObject bridge for
 * dialogs, toasts, sound playback, mail and share intents, device identifiers, storage paths and
 * the clipboard. Every public entry checks the platform first. In the macOS or Windows editor it
 * skips Java and returns a fixed fallback such as -1, 0, an empty string or
 * Application.persistentDataPath. The current activity is read once in the static constructor and
 * shared by the calls that need a context; the dialog class and audio object are created lazily
 * and cached, while other Java classes are created per call. Dialog callbacks are routed through
 * AY_DialogHelper by the integer ID that the native dialog returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalbeVex.Private {
	public class AY_Android {
		/// <summary>
		/// Unity's current activity, fetched from UnityPlayer; it stays null in the macOS and
		/// Windows editors, so code that uses it must run behind the same platform check.
		/// </summary>
		static AndroidJavaObject currentActivity;
		static string nativeAudioClassName = "com.selberix.nativeaudio.NativeAudio";
		static AndroidJavaObject nativeAudioObject = null;
		/// <summary>
		/// Maps a sound name to the ID returned by the native LoadSound, so each file is loaded
		/// once; a name whose load returned -1 is not stored.
		/// </summary>
		static Dictionary<string, int> soundsDic = new Dictionary<string, int>();
		static string nativeDialogClassName = "com.unity.nativedialog.NativeDialog";
		/// <summary>
		/// Created on first use by any dialog or toast method and reused afterwards.
		/// </summary>
		static AndroidJavaClass nativeDialogClass;
		static string AdSizeClassName = "com.google.android.gms.ads.AdSize";
		static string nativeInfoClassName = "com.unity.nativeinfo.NativeInfo";

		static AY_Android () {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			}
		}

		/// <summary>
		/// Reads the activity again if the static constructor left it null outside the editors; in
		/// the editors it returns null.
		/// </summary>
		public static AndroidJavaObject GetCurrentActivity () {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				if (currentActivity == null) {
					AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
					currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				}
			}
			return currentActivity;
		}

		public static bool MoveTaskToBack () {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				return currentActivity.Call<bool> ("moveTaskToBack", true);
			}
			return false;
		}

		/// <summary>
		/// Asks the Google Mobile Ads AdSize.SMART_BANNER constant for its pixel height against the
		/// current activity; returns -1 in the editors.
		/// </summary>
		public static int GetSmartBannerHeightPixel () {
			int ret = -1;
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass adSize = new AndroidJavaClass (AdSizeClassName);
				AndroidJavaObject SMART_BANNER = adSize.GetStatic<AndroidJavaObject> ("SMART_BANNER");
				ret =  SMART_BANNER.Call<int> ("getHeightInPixels", currentActivity);
			}
			return ret;
		}

		/// <summary>
		/// Shows a three-button dialog. The native call returns an ID that is registered with
		/// AY_DialogHelper, which later calls the lambda with 0, 1 or 2 when the cancel, OK or
		/// neutral result comes back. Null actions are skipped, and a status outside 0 to 2 does
		/// nothing.
		/// </summary>
		public static void OpenAlertDialog (string title, 
		                                    string message, 
		                                    string okLabel, 
		                                    string cancelLabel, 
		                                    string neutralLabel, 
		                                    Action actionOK, 
		                                    Action actionCancel, 
		                                    Action actionNeutral) {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}

				// AY_DialogHelper.unityReceiver is passed as the receiver name; it equals the name
				// of the GameObject that AY_DialogHelper creates for itself, which is how results
				// reach its OnNegative, OnPositive and OnNeutral methods.
				int id = nativeDialogClass.CallStatic<int> ("OpenAlertDialog", title, message, 
				                                            okLabel, cancelLabel, neutralLabel, 
				                                            AY_DialogHelper.unityReceiver);
				// The ID is turned into a string to match the string key the helper's callbacks
				// look up; a repeated ID replaces the earlier action.
				AY_DialogHelper.AddAction (id.ToString (), (statusCode) => {
					if (statusCode == 0) {
						if (actionCancel != null) actionCancel ();
					} else if (statusCode == 1) {
						if (actionOK != null) actionOK ();
					} else if (statusCode == 2) {
						if (actionNeutral != null) actionNeutral ();
					}
				});
			}
		}

		/// <summary>
		/// Two-button form: status 0 runs actionCancel and status 1 runs actionOK; any other status
		/// is ignored.
		/// </summary>
		public static void OpenAlertDialog (string title, 
		                                    string message, 
		                                    string okLabel, 
		                                    string cancelLabel, 
		                                    Action actionOK, 
		                                    Action actionCancel) {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}

				int id = nativeDialogClass.CallStatic<int> ("OpenAlertDialog", title, message, 
				                                            okLabel, cancelLabel, AY_DialogHelper.unityReceiver);
				AY_DialogHelper.AddAction (id.ToString (), (statusCode) => {
					if (statusCode == 0) {
						if (actionCancel != null) actionCancel ();
					} else if (statusCode == 1) {
						if (actionOK != null) actionOK ();
					} 
				});
			}
		}

		/// <summary>
		/// Single-button form: the lambda ignores the status, so whichever result arrives runs
		/// actionCancel.
		/// </summary>
		public static void OpenAlertDialog (string title, 
		                                    string message, 
		                                    string cancelLabel, 
		                                    Action actionCancel) {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}

				int id = nativeDialogClass.CallStatic<int> ("OpenAlertDialog", title, message, 
				                                            cancelLabel, 
				                                            AY_DialogHelper.unityReceiver);
				AY_DialogHelper.AddAction (id.ToString (), (statusCode) => {
					if (actionCancel != null) actionCancel ();
				});
			}
		}

		public static void ShowToastText (string message) {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}

				nativeDialogClass.CallStatic ("ShowToastText", message);
			}
		}

		/// <summary>
		/// Creates the native audio object on first use, with the current activity as its
		/// constructor argument. In the editors it only logs and the object stays null, so nothing
		/// is loaded or played. Sound IDs are looked up in soundsDic and loaded through LoadSound
		/// when missing.
		/// </summary>
		public static void PlaySound (string soundName) {
			if (nativeAudioObject == null) {
				if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
					nativeAudioObject = new AndroidJavaObject (nativeAudioClassName, currentActivity);
				} else {
					GameDebug.Log ("Test", "PlaySound would not play sound in editor");
				}
			}
			if (nativeAudioObject != null) {
				if (!soundsDic.ContainsKey (soundName)) {
					int loadedID = LoadSound (soundName);
					if (loadedID != -1) {
						soundsDic.Add (soundName, loadedID);
					}
				} else {
					nativeAudioObject.Call ("PlaySound", soundsDic[soundName]);
				}
			}
		}

		/// <summary>
		/// Builds the path from the name, so "click" becomes "Resources/click.mp3", and returns the
		/// native ID, or -1 when no audio object exists.
		/// </summary>
		static int LoadSound (string soundName) {
			if (nativeAudioObject == null) {
				if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
					nativeAudioObject = new AndroidJavaObject (nativeAudioClassName, currentActivity);
				} else {
					GameDebug.Log ("Test", "LoadSound would not load sound in editor");
				}
			}
			if (nativeAudioObject != null) {
				string filePath = "Resources/{0}.mp3";
				return nativeAudioObject.Call<int> ("LoadSound", string.Format (filePath, soundName));
			}
			return -1;
		}

		/// <summary>
		/// Builds an ACTION_SEND intent of type message/rfc822 and starts it through a chooser
		/// titled "Send Mail".
		/// </summary>
		public static void NativeMail(string[] to, string subject, string body) {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
				intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
				intentObject.Call<AndroidJavaObject> ("setType", "message/rfc822");

				// Each extra is added only when present: a null or empty recipient array, subject
				// or body leaves that field out of the intent.
				if (to != null && to.Length >= 1) {
					intentObject.Call<AndroidJavaObject> ("putExtra", 
					                                      intentClass.GetStatic<string> ("EXTRA_EMAIL"), to);
				}
				if (!string.IsNullOrEmpty (subject)) {
					intentObject.Call<AndroidJavaObject> ("putExtra", 
					                                      intentClass.GetStatic<string> ("EXTRA_SUBJECT"), 
					                                      subject);
				}
				if (!string.IsNullOrEmpty (body)) {
					intentObject.Call<AndroidJavaObject> ("putExtra", 
					                                      intentClass.GetStatic<string> ("EXTRA_TEXT"), 
					                                      body);
				}

				AndroidJavaObject chooserObject = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Send Mail");
				currentActivity.Call ("startActivity", chooserObject);
			}
		}

		/// <summary>
		/// Returns the country of the Java default locale; in the editors it returns the literal
		/// "Simulate US" instead of a real code.
		/// </summary>
		public static string GetCountryCode () {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass localeClass = new AndroidJavaClass ("java/util/Locale");
				AndroidJavaObject localeInstance = localeClass.CallStatic<AndroidJavaObject> ("getDefault");
				return localeInstance.Call<string> ("getCountry");
			}
			return "Simulate US";
		}

		/// <summary>
		/// Returns string.Empty in the editors and otherwise whatever the NativeInfo Java class
		/// returns; GetDeviceUuid below follows the same pattern.
		/// </summary>
		public static string GetDeviceId() {
			string deviceId = string.Empty;
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass nativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				deviceId = nativeInfoClass.CallStatic<string> ("GetAndroidID");
			}
			return deviceId;
		}

		public static string GetDeviceUuid() {
			string deviceUuid = string.Empty;
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass nativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				deviceUuid = nativeInfoClass.CallStatic<string> ("GetGoogleAdvertiseID");
			}
			return deviceUuid;
		}
			
		public static void GotoAddGoogleAccount() {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass nativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				nativeInfoClass.CallStatic ("StartAddGoogleAccountIntent");
			}
		}

		/// <summary>
		/// Divides the returned long by 1000 with integer division before casting, so 3,725,400
		/// becomes 3725; the editors get 0.
		/// </summary>
		public static int GetElapsedRealtime() {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass nativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				return (int)(nativeInfoClass.CallStatic<long> ("GetElapsedRealtime") / 1000);
			}
			return 0;
		}

		/// <summary>
		/// Reads the Settings.Secure android_id string, passes it through AY_File.MD5Encrypt and
		/// uppercases the result; in the editors the unhashed "SIMULATOR" is returned.
		/// </summary>
		public static string GetAdmobDeviceId() {
			string deviceId = "SIMULATOR";
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
				AndroidJavaClass androidSecure = new AndroidJavaClass("android.provider.Settings$Secure");
				deviceId = androidSecure.CallStatic<string>("getString", contentResolver, "android_id");
				return RalbeVex.Public.AY_File.MD5Encrypt(deviceId).ToUpper();
			}
			return deviceId;
		}

		/// <summary>
		/// Returns the application context's files directory as an absolute path; the editors fall
		/// back to Application.persistentDataPath.
		/// </summary>
		public static string GetInternalStoragePath() {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaObject activityObject = currentActivity.Call<AndroidJavaObject> ("getApplicationContext");
				AndroidJavaObject filePathObject = activityObject.Call<AndroidJavaObject> ("getFilesDir");
				return filePathObject.Call<string> ("getAbsolutePath");
			}
			return Application.persistentDataPath;
		}

		public static string GetExternalStoragePath() {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaObject activityObject = currentActivity.Call<AndroidJavaObject> ("getApplicationContext");
				// Passing null to getExternalFilesDir asks for the app's root external files
				// directory rather than a typed subfolder.
				AndroidJavaObject filePathObject = activityObject.Call<AndroidJavaObject> ("getExternalFilesDir", null);
				return filePathObject.Call<string> ("getAbsolutePath");
			}
			return Application.persistentDataPath;
		}

		public static void CopyToClipboard(string message) {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass nativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				nativeInfoClass.CallStatic ("CopyToClipboard", message);
			}
		}

		/// <summary>
		/// Sends an ACTION_SEND text/plain intent through a chooser whose title is subject; the
		/// text extra is added only when message is non-empty.
		/// </summary>
		static void NativeShare(string[] packageNames, string message, string subject = "Choose to Share") {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
				intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
				intentObject.Call<AndroidJavaObject> ("setType", "text/plain");

				if (!string.IsNullOrEmpty (message)) {
					intentObject.Call<AndroidJavaObject> ("putExtra", 
					                                      intentClass.GetStatic<string> ("EXTRA_TEXT"), 
					                                      message);
				}
				if (packageNames != null) {
					for (int i = 0; i < packageNames.Length; ++i) {
						intentObject.Call<AndroidJavaObject> ("setPackage", packageNames[i]);
					}
				}

				AndroidJavaObject chooserObject = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, subject);
				currentActivity.Call ("startActivity", chooserObject);
			}
		}

		/// <summary>
		/// Reports whether the package manager returns a launch intent for bundleID. A null intent
		/// and an exception from the call both yield false, as do the editors.
		/// </summary>
		static bool IsAppInstalled(string bundleID) {
			if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
				AndroidJavaObject launchIntent = null;
				try {
					launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
				} catch(Exception) {
					GameDebug.Log ("Test", bundleID + " is not installed");
				}
				if (launchIntent == null) return false;
				return true;
			}
			return false;
		}
	}
}
