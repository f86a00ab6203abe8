/*
 * Stores build configuration as a Unity ScriptableObject asset: distribution channel, scene list,
 * build metadata strings, a location per store and debug flags. Static accessors read it through a
 * singleton that is loaded by name from Resources on first use and then cached. Each store's
 * location string is split by two private helpers into a directory and a file name.
 */
using System;
using SelbeRix.Common;
using UnityEngine;

namespace SelbeRix.Utils
{
	[CreateAssetMenu(menuName = "PritaNex/BuildSettings", fileName = "BuildSettings")]
	public class BuildSettings : ScriptableObject
	{
		/// <summary>
		/// Returns everything before the last '/' or '\', e.g. "Builds/ios/app": the last part is
		/// "app", so it takes Substring(0, 14 - 3 - 1) = "Builds/ios". Returns "" when the input is
		/// null, empty or has no separator.
		/// </summary>
		private string splitFilePath(string fullPath)
		{
			if (!string.IsNullOrEmpty(fullPath))
			{
				var _spilt = fullPath.Split(new char[] {'/', '\\'});
				if (_spilt.Length > 1)
				{
					var _name = _spilt[_spilt.Length - 1];
					return fullPath.Substring(0, fullPath.Length - _name.Length - 1);
				}
			}

			return "";
		}

		/// <summary>
		/// Returns the text after the last separator, or the whole string if there is none; a
		/// trailing separator gives "".
		/// </summary>
		private string splitFileName(string fullPath)
		{
			if (!string.IsNullOrEmpty(fullPath))
			{
				var _spilt = fullPath.Split(new char[] {'/', '\\'});
				if (_spilt.Length > 0)
				{
					return _spilt[_spilt.Length - 1];
				}
			}

			return "";
		}

		[SerializeField] public DistChannels distChannels = DistChannels.None;

		/// <summary>
		/// Default scene list used when the asset does not override it.
		/// </summary>
		[SerializeField] public string[] scenes = new string[] {"Assets/Scenes/splash.unity"};
		[SerializeField] public string buildTime;
		[SerializeField] public string buildCommit;
		[SerializeField] public string buildCloudId;
		[SerializeField] public string iosLocationPath = "";
		[SerializeField] public string googleLocationPath = "";
		[SerializeField] public string amazonLocationPath = "";
		[SerializeField] public string facebookLocationPath = "";
		[SerializeField] public bool openFolderAfterBuild = true;
		[SerializeField] public bool isDebug = false;
		[SerializeField] public string debugLogTags = "";

		#region singleton

		private const string BuildSettingsAssetName = "BuildSettings";
		private static BuildSettings instance;

		/// <summary>
		/// Throws if no asset named BuildSettings is found under Resources, so every static
		/// property below throws in that case too.
		/// </summary>
		public static BuildSettings Instance
		{
			get
			{
				if (instance == null)
				{
					instance = Resources.Load(BuildSettingsAssetName) as BuildSettings;
					if (instance == null)
						throw new Exception("BuildSettings asset no create.");
				}

				return instance;
			}
		}

		#endregion

		#region static properties

		public static string BuildTime
		{
			get { return Instance.buildTime; }
		}

		public static string BuildCommit
		{
			get { return Instance.buildCommit; }
		}

		public static string BuildCloudId
		{
			get { return Instance.buildCloudId; }
		}

		public static DistChannels DistChannels
		{
			get { return Instance.distChannels; }
		}

		public static bool IsDebug
		{
			get { return Instance.isDebug; }
		}

		public static string DebugLogTags
		{
			get { return Instance.debugLogTags; }
		}

		#endregion

		#region buildPipeline properties

		/// <summary>
		/// iOS Build 输出目录
		/// </summary>
		public string iosOutputPath
		{
			// Both iOS properties derive from iosLocationPath on each read; nothing is cached.
			get { return splitFilePath(iosLocationPath); }
		}

		/// <summary>
		/// iOS Build 输出文件名
		/// </summary>
		public string iosOutputName
		{
			get { return splitFileName(iosLocationPath); }
		}

		/// <summary>
		/// Google Build 输出目录
		/// </summary>
		public string googleOutputPath
		{
			get { return splitFilePath(googleLocationPath); }
		}

		/// <summary>
		/// Google output file name, taken from googleLocationPath.
		/// </summary>
		public string googleOutputName
		{
			get { return splitFileName(googleLocationPath); }
		}

		/// <summary>
		/// Amazon Build 输出目录
		/// </summary>
		public string amazonOutputPath
		{
			get { return splitFilePath(amazonLocationPath); }
		}

		/// <summary>
		/// Amazon Build 输出文件名
		/// </summary>
		public string amazonOutputName
		{
			get { return splitFileName(amazonLocationPath); }
		}

		/// <summary>
		/// Facebook Build 输出目录
		/// </summary>
		public string facebookOutputPath
		{
			get { return splitFilePath(facebookLocationPath); }
		}

		/// <summary>
		/// Facebook Build 输出文件名
		/// </summary>
		public string facebookOutputName
		{
			get { return splitFileName(facebookLocationPath); }
		}

		#endregion
	}
}
