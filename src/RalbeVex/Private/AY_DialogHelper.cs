/*
 * Hosts a persistent GameObject, named by unityReceiver. Its OnNegative, OnPositive and OnNeutral
 * methods receive dialog results by ID and run the action AY_Android registered under that ID with
 * status 0, 1 or 2. Each action is removed after its first result, so it runs at most once. When
 * the app pauses on Android, all native alert dialogs are closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalbeVex.Private {
	public class AY_DialogHelper : MonoBehaviour {
		public static string unityReceiver = "AY_DialogHelper";

		private static AY_DialogHelper instance = null;

		private static Dictionary<string, Action<int>> actionsDic = new Dictionary<string, Action<int>> ();

		static string nativeDialogClassName = "com.unity.nativedialog.NativeDialog";
		static AndroidJavaClass nativeDialogClass;

		/// <summary>
		/// Touching any static member creates the receiver object; its name must equal
		/// unityReceiver because AY_Android hands that string to the native dialog.
		/// </summary>
		static AY_DialogHelper () {
			if (instance == null) {
				GameObject go = new GameObject (unityReceiver, typeof(AY_DialogHelper));
			}
		}

		public static void AddAction (string id, Action<int> action) {
			if (action != null) {
				// Null actions are ignored; an existing ID is overwritten.
				actionsDic [id] = action;
			}
		}

		/// <summary>
		/// A second instance destroys only its component, leaving the first as the single receiver
		/// that survives scene loads.
		/// </summary>
		void Awake () {
			if(instance != null) {
				Destroy (this);
				return;
			}
			instance = this;
			DontDestroyOnLoad(gameObject);
		}

		void OnApplicationPause (bool pauseStatus) {
			if (pauseStatus) {
				if (Application.platform == RuntimePlatform.Android) {
					if (nativeDialogClass == null) {
						nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
					}

					nativeDialogClass.CallStatic ("CloseAllAlertDialog");
				}
			}
		}

		void OnNegative (string id) {
			if (id != null && actionsDic.ContainsKey (id)) {
				if (actionsDic [id] != null) {
					actionsDic [id] (0);
				}
				actionsDic.Remove (id);
			}
		}

		void OnPositive (string id) {
			if (id != null && actionsDic.ContainsKey (id)) {
				if (actionsDic [id] != null) {
					actionsDic [id] (1);
				}
				actionsDic.Remove (id);
			}
		}

		void OnNeutral (string id) {
			if (id != null && actionsDic.ContainsKey (id)) {
				if (actionsDic [id] != null) {
					actionsDic [id] (2);
				}
				actionsDic.Remove (id);
			}
		}
	}
}
