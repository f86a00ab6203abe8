/*
 * Tag-gated logging. SetLogEnable adds or removes a tag in one shared set, which starts empty, and
 * each log call writes "[tag] message" only when its tag is in the set. Formatting happens after
 * the check, so messages for disabled tags are never built.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Utils
{
	/// <summary>Logs by tag: only the tags switched on with SetLogEnable reach the console.</summary>
	public static class Debugger
	{
		private static readonly HashSet<string> enabledTags = new HashSet<string>();

		public static void SetLogEnable(string tag, bool enable)
		{
			if (enable)
				enabledTags.Add(tag);
			else
				enabledTags.Remove(tag);
		}

		public static void Log(string tag, string msg)
		{
			if (enabledTags.Contains(tag))
				Debug.Log(string.Format("[{0}] {1}", tag, msg));
		}

		public static void LogFormat(string tag, string format, params object[] args)
		{
			if (enabledTags.Contains(tag))
				Debug.Log(string.Format("[{0}] {1}", tag, string.Format(format, args)));
		}

		public static void LogWarningFormat(string tag, string format, params object[] args)
		{
			if (enabledTags.Contains(tag))
				Debug.LogWarning(string.Format("[{0}] {1}", tag, string.Format(format, args)));
		}
	}
}
