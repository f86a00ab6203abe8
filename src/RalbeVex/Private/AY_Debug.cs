/*
 * Keeps a string key-value map as JSON in the file ay_debug_file. The file is loaded once in the
 * static constructor and rewritten whole by Save.
 */
using SelbeRix.Utils.SimpleJSON;

namespace RalbeVex.Private {
	public class AY_Debug {
		private const string debugFileName = "ay_debug_file";

		private static JSONNode debugData;
		static AY_Debug () {
			string json = RalbeVex.Public.AY_File.ReadFromFile(debugFileName);
			debugData = RalbeVex.Public.AY_Utils.GetJsonMap (json, true);
		}

		/// <summary>
		/// With saveNow set to false, several keys can be set and then written with one later Save
		/// call.
		/// </summary>
		public static void SetString (string key, string value, bool saveNow = true) {
			debugData [key] = value;

			if (saveNow) {
				Save ();
			}
		}

		/// <summary>
		/// Returns null when the key lookup gives null.
		/// </summary>
		public static string GetString (string key) {
			if (debugData [key] != null) {
				return debugData [key].Value;
			}

			return null;
		}

		public static void Save() {
			RalbeVex.Public.AY_File.WriteToFile(debugFileName, debugData.ToString(), false);
		}
	}
}
