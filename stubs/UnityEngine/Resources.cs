// Stand-in for the Unity engine (UnityEngine): Resources, reading <folder of UnityEngine.dll>/Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The Resources folder is indexed once by lower-cased path without extension. Each asset loads
    /// through Cached, so a file yields the same Object every time, and prefab and asset files go
    /// to PrefabLoader.
    /// </summary>
    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        static readonly string s_root = Path.Combine(Path.GetDirectoryName(typeof(Object).Assembly.Location), "Resources");
        static Dictionary<string, List<string>> s_files;   // lower-case path without extension → files

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.Trim('/').ToLowerInvariant() + "/";
            return Files().Where(p => p.Key.StartsWith(folder)).OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => Load<T>(Path.ChangeExtension(Path.GetRelativePath(s_root, p.Value[0]), null).Replace('\\', '/')))
                .Where(a => a != null).ToArray();
        }

        /// <summary>
        /// Finishes at once and frees nothing, whereas Unity's unloads assets that are no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

        // Prefabs are templates (one per file); text files are TextAssets; art that is missing everywhere gets a blank
        // placeholder named after the path; anything else that has no file is null.
        internal static Object Load(string path, Type type)
        {
            Files().TryGetValue(path.Trim('/').ToLowerInvariant(), out List<string> files);
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
            {
                string prefab = files?.FirstOrDefault(f => Path.GetExtension(f) == ".prefab");
                if (prefab != null)
                {
                    var go = (GameObject)Cached(prefab, () => PrefabLoader.LoadPrefab(prefab, root =>
                    {
                        root.name = Path.GetFileNameWithoutExtension(prefab);
                        s_loaded[prefab] = root;
                    }));
                    return type.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(type);
                }
            }
            if (type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string asset = files?.FirstOrDefault(f => Path.GetExtension(f) == ".asset");
                if (asset != null && type.IsInstanceOfType(Cached(asset, () => PrefabLoader.LoadAsset(asset))))
                    return s_loaded[asset];
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string text = files?.FirstOrDefault(f => s_textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
                if (text != null)
                    return Cached(text, () => new TextAsset(File.ReadAllText(text)) { name = name });
            }
            // Unity returns null for a missing asset, but these three types get a placeholder here
            // instead.
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Texture2D))
                return Cached(type.Name + ":" + path, () =>
                {
                    var placeholder = (Object)Activator.CreateInstance(type);
                    placeholder.name = name;
                    return placeholder;
                });
            return null;
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (!s_loaded.TryGetValue(key, out Object asset))
                s_loaded[key] = asset = make();
            return asset;
        }

        static Dictionary<string, List<string>> Files()
        {
            if (s_files != null)
                return s_files;
            s_files = new Dictionary<string, List<string>>();
            if (Directory.Exists(s_root))
                foreach (string file in Directory.GetFiles(s_root, "*", SearchOption.AllDirectories))
                {
                    string key = Path.ChangeExtension(Path.GetRelativePath(s_root, file), null).Replace('\\', '/').ToLowerInvariant();
                    if (!s_files.TryGetValue(key, out List<string> list))
                        s_files[key] = list = new List<string>();
                    list.Add(file);
                }
            return s_files;
        }
    }
}
