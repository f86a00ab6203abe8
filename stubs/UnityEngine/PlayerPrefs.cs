// Stand-in for UnityEngine.PlayerPrefs: kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// SetString rewrites the JSON file at once, whereas Unity saves on PlayerPrefs.Save or quit;
    /// values are cached per persistentDataPath.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string folder;
        private static Dictionary<string, string> values;

        // Re-read whenever persistentDataPath points at another folder.
        private static Dictionary<string, string> Values
        {
            get
            {
                string path = Application.persistentDataPath;
                if (path != folder)
                {
                    folder = path;
                    string file = Path.Combine(folder, "PlayerPrefs.json");
                    values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), JsonSerializer.Serialize(values));
        }
    }
}
