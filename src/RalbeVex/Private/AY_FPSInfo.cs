/*
 * Draws an on-screen overlay of frame rate and memory use. Update samples at most once every 0.2
 * seconds of unscaled time, keeps the last 50 samples for the min and max, and converts Profiler
 * byte counts to megabytes. OnGUI renders the cached numbers with rich-text colors. ShowFPS
 * creates the singleton on demand and switches both sampling and drawing on or off.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

namespace RalbeVex.Private {
	public class AY_FPSInfo : MonoBehaviour {
		private static AY_FPSInfo instance;
		private bool showFPS = true;
		private float fpsTime = 0;
		private float fpsUpdateDelay = 0.2f;
		private int fpsCacheCount = 50;
		private int fps = 0;
		private int minFps = 0;
		private int maxFps = 0;
		private float totalAllocatedMemory = 0;
		private float totalReservedMemory = 0;
		private float totalUnusedReservedMemory = 0;
		/// <summary>
		/// fps list.
		/// </summary>
		private List<int> fpsList = new List<int>();
		/// <summary>
		/// Bytes per megabyte.
		/// </summary>
		private float mKBSize = 1024 * 1024;
		private string fpsInfoFromat = "<color={0}>fps: {1}</color> <color={2}>min: {3}</color> <color={4}>max: {5}</color>\nreserved: {6} allocated: {7} unused: {8}";

		public static void ShowFPS (bool mShowFPS) {
			if (instance == null) {
				// Unity runs Awake while adding the component, so instance is already set when the
				// next line reads it.
				new GameObject (typeof(AY_FPSInfo).Name, typeof(AY_FPSInfo));
			}
			instance.showFPS = mShowFPS;
		}

		void Awake () {
			instance = this;
			DontDestroyOnLoad (gameObject);
		}

		void Update () {
			if (showFPS && fpsTime + fpsUpdateDelay < Time.unscaledTime) {
				fpsTime = Time.unscaledTime;
				// Instant rate from the last frame's unscaled delta: a delta of 0.0167 s rounds to
				// 60.
				fps = Mathf.RoundToInt (1 / Time.unscaledDeltaTime);
				AddFPS (fps);
				// Min and max cover only the cached samples, about ten seconds' worth at one
				// sample per 0.2 s.
				minFps = fpsList.Min ();
				maxFps = fpsList.Max ();
				totalReservedMemory = Profiler.GetTotalReservedMemory () / mKBSize;
				totalAllocatedMemory = Profiler.GetTotalAllocatedMemory () / mKBSize;
				totalUnusedReservedMemory = Profiler.GetTotalUnusedReservedMemory () / mKBSize;
			}
		}

		void OnGUI () {
			if (showFPS) {
				GUILayout.BeginVertical ();
				GUILayout.Label (string.Format (fpsInfoFromat, GetTextColor(fps), fps.ToString ("f0"), 
				                                GetTextColor(minFps), minFps.ToString ("f0"),
				                                GetTextColor(maxFps), maxFps.ToString ("f0"),
				                                totalReservedMemory.ToString("f2") + "M", 
				                                totalAllocatedMemory.ToString("f2") + "M",
				                                totalUnusedReservedMemory.ToString("f2") + "M"));
				GUILayout.EndVertical ();
			}
		}

		/// <summary>
		/// Above 30 is green, 16 to 30 is yellow and 15 or less is red, so exactly 30 shows yellow.
		/// </summary>
		string GetTextColor(int value) {
			if (value > 30) {
				return "green";
			} else if (value > 15) {
				return "yellow";
			}
			return "red";
		}

		private void AddFPS (int fpsValue) {
			// Drops the oldest sample once 50 are held, keeping a sliding window of the newest
			// values.
			if (fpsList.Count >= fpsCacheCount) {
				fpsList.RemoveAt (0);
			}
			fpsList.Add (fpsValue);
		}
	}
}
