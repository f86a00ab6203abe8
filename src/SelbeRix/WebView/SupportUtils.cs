/*
 * Drives a native web view on iOS and Android to show a support page, and reports when it loads
 * and closes to analytics. The static constructor runs Init once, which creates a HiWebViewHelper
 * object and passes its name to the native side. ShowSupport stores a callback and loads the page
 * through LoadURL, which sets the shown flag. OnWebViewClose clears the flag, runs the stored
 * callback and logs the close. On other platforms the native calls are skipped, but the shown flag
 * is still set.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Analytics;

namespace SelbeRix.WebView
{
	public class SupportUtils
	{
		/// <summary>
		/// Guards Init so the helper object and native setup happen once, even if Init is reached
		/// again.
		/// </summary>
		private static bool isInitialized = false;
		/// <summary>
		/// Held from ShowSupport until OnWebViewClose; calling ShowSupport again before a close
		/// replaces the earlier callback, which then never runs.
		/// </summary>
		private static Action supportCallback;
		internal static bool isWebViewShown = false;


		[DllImport("__Internal")]
		private static extern void _WebViewInit(string unityReceiver);
		[DllImport("__Internal")]
		private static extern void _WebViewSetVisibility(bool visibility);
		[DllImport("__Internal")]
		private static extern void _WebViewLoadURL(string url);
		[DllImport("__Internal")]
		private static extern void _WebViewPostURL(string url, string rtParams);

		private const string webViewClassName = "com.unity.unitywebview.UnityWebView";
		private static AndroidJavaClass WebViewClass;

		static SupportUtils()
		{
			Init();
		}

		private static void Init()
		{
			if (isInitialized)
				return;

			isInitialized = true;

			// The native side is given this object's name, so it must match the string passed to
			// the native init calls below.
			new GameObject("HiWebViewHelper", typeof(HiWebViewHelper));

			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_WebViewInit("HiWebViewHelper");
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				WebViewClass = new AndroidJavaClass(webViewClassName);
				WebViewClass?.CallStatic("Init", "HiWebViewHelper");
			}
		}

		public static bool IsShown()
		{
			return isWebViewShown;
		}

		public static void ShowSupport(Action callback)
		{
			supportCallback = callback;
			string supportUrl = "https://support.example/sp/";

			// When TrackService is null, the interpolation leaves the query with an empty rt
			// parameter rather than failing.
			string url = $"{supportUrl}?rt={GameAnalytics.TrackService?.GetTrackCodeForSupport()}";
			LoadURL(url);
			GameAnalytics.TrackService?.LogSupportViewEvent(ViewEventType.Loaded);
		}

		/// <summary>
		/// Only hides the view; isWebViewShown and the callback are left for OnWebViewClose to
		/// handle.
		/// </summary>
		public static void HideSupport()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_WebViewSetVisibility(false);
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				WebViewClass?.CallStatic("SetVisibility", false);
			}
		}

		public static void LoadURL(string url)
		{
			// Set before the platform check, so IsShown returns true on other platforms even
			// though nothing is displayed.
			isWebViewShown = true;

			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_WebViewLoadURL(url);
				_WebViewSetVisibility(true);
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				WebViewClass?.CallStatic("LoadURL", url);
				WebViewClass?.CallStatic("SetVisibility", true);
			}
		}

		private static void PostURL(string url, string rtParams)
		{
			isWebViewShown = true;

			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_WebViewPostURL(url, rtParams);
				_WebViewSetVisibility(true);
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				WebViewClass.CallStatic("PostURL", url, rtParams);
				WebViewClass.CallStatic("SetVisibility", true);
			}
		}

		internal static void OnWebViewClose()
		{
			isWebViewShown = false;
			supportCallback?.Invoke();
			// Cleared after the invoke so a second close event does not run the same callback
			// again.
			supportCallback = null;
			GameAnalytics.TrackService?.LogSupportViewEvent(ViewEventType.Closed);
		}
	}
}
