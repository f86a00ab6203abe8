// Stand-in for UnityEngine.Application and RuntimePlatform: an editor platform (Android when UNITY_PLATFORM=Android) and its paths.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        public static RuntimePlatform platform =>
            Environment.GetEnvironmentVariable("UNITY_PLATFORM") == "Android" ? RuntimePlatform.Android : RuntimePlatform.WindowsEditor;

        // The folder of the built assemblies (Resources/ sits beside them).
        public static string dataPath => Path.GetDirectoryName(typeof(Application).Assembly.Location);

        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        // Read from the environment each time (tests switch it); created on demand.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ralbevex");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; }
    }
}
