/*
 * Key-value store grouped by category. Read-only categories are JSON loaded from Resources, with
 * appcfg registered at startup. They take precedence over saved categories of the same name.
 * Writable categories live in one JSON object kept in ay_data.jsn in internal storage. Writes go
 * only to that object and are saved at once when saveNow is set; otherwise they are saved when the
 * app pauses, through the system callback registered in the static constructor.
 */
using System.Collections.Generic;
using SelbeRix.Utils.SimpleJSON;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>
    /// 按类别存取的键值数据：可写类别存在内部存储的一个文件里，
    /// 只读类别从Resources中的json加载。
    /// </summary>
    public static class AY_Data
    {
        private const string dataFileName = "ay_data.jsn";
        private const string appConfigPath = "RalbeVex/appcfg";

        private static Dictionary<string, JSONNode> resourceCategories = new Dictionary<string, JSONNode>();
        private static JSONNode savedCategories;

        static AY_Data()
        {
            // A missing or empty file gives an empty object through GetJsonMap.
            savedCategories = AY_Utils.GetJsonMap(AY_File.ReadFromFile(dataFileName), true);
            AddResourceCategory("appcfg", appConfigPath);
            AY_Helper.AddOnSystem("ay_data", (isPause) =>
            {
                if (isPause)
                    Save();
            }, 0);
        }

        public static void AddResourceCategory(string category, string resourcesPath)
        {
            // The first registration of a category wins; AddOrReplaceResourceCategory overwrites
            // it.
            if (!resourceCategories.ContainsKey(category))
                AddOrReplaceResourceCategory(category, resourcesPath);
        }

        public static void AddOrReplaceResourceCategory(string category, string resourcesPath)
        {
            resourceCategories[category] = AY_Utils.GetJsonMap(AY_File.ReadFromResources(resourcesPath), true);
        }

        public static JSONNode GetJsonNode(string category)
        {
            return GetCategory(category);
        }

        public static JSONNode GetJsonNode(string category, string key)
        {
            return GetCategory(category)[key];
        }

        public static string GetString(string category, string key, string def = null)
        {
            JSONNode node = GetCategory(category)[key];
            if (node == null)
                return def;

            return node.Value;
        }

        public static int GetInt(string category, string key, int def = 0)
        {
            JSONNode node = GetCategory(category)[key];
            if (node == null)
                return def;

            return node.AsInt;
        }

        /// <summary>value为null时清空</summary>
        public static void SetString(string category, string key, string value, bool saveNow = false)
        {
            if (savedCategories[category] == null)
                savedCategories[category] = JSONNode.Parse("{}");

            // null is stored as an empty string, so a later GetString returns "" and not def.
            savedCategories[category][key] = value ?? string.Empty;
            if (saveNow)
                Save();
        }

        public static void SetInt(string category, string key, int value, bool saveNow = false)
        {
            // Ints are stored as strings, and GetInt reads them back with AsInt.
            SetString(category, key, value.ToString(), saveNow);
        }

        public static void SetBool(string category, string key, bool value)
        {
            // Stores bool.ToString() text ("True" or "False") and never saves right away.
            SetString(category, key, value.ToString());
        }

        private static JSONNode GetCategory(string category)
        {
            // A Resources category hides a saved category of the same name, so values written to
            // that name are saved but never read back.
            if (resourceCategories.ContainsKey(category))
                return resourceCategories[category];

            return savedCategories[category];
        }

        private static void Save()
        {
            // A safe write means a crash during Save leaves the old file whole.
            AY_File.WriteToFile(dataFileName, savedCategories.ToString(), true);
        }
    }
}
