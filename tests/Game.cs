using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.UI;

namespace RalbeVex.Tests
{
    /// <summary>
    /// The game inside the test process. The engine and the game keep static state (singletons, caches), so the
    /// game starts once, as player/ starts it; tests switch the save folder, and see a restart in a fresh copy of it.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// The engine's and the game's static state outlive one start, so Start builds the scene
        /// only once per process.
        /// </summary>
        private static bool started;

        public static void Start()
        {
            if (started)
            {
                return;
            }
            started = true;
            // This runs before any game object exists, so the first load reads an empty folder.
            UseFreshDataFolder();
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            GameObject viewRoot = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/ViewRoot"), canvas.transform);
            viewRoot.name = "ViewRoot";
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/ResourceManager")).name = "[ResourceManager]";
            new GameObject("GameApp").AddComponent<GameApp>();
            // Thirty frames of 1/30 s give the start one second of game time.
            Frames(30, 1 / 30f);
        }

        /// <summary>Application.persistentDataPath reads this each time: the save folder of a new install.</summary>
        public static void UseFreshDataFolder()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("ralbevex").FullName);
        }

        /// <summary>
        /// Calls a static method of the game as a restarted app would: in a fresh copy of the game's and the engine's
        /// assemblies, whose static state is new and reads the save folder again.
        /// </summary>
        public static object AfterRestart(string type, string method, params object[] args)
        {
            // Each call makes a new load context, so the statics seen by the call are new each
            // time.
            Assembly game = new Restart().LoadFromAssemblyName(new AssemblyName("Assembly-CSharp"));
            return game.GetType(type).GetMethod(method).Invoke(null, args);
        }

        public static void Frames(int count, float seconds)
        {
            for (int i = 0; i < count; i++)
            {
                EngineHost.Step(seconds);
            }
        }

        /// <summary>What the code logged (Debug writes to standard error) while it ran.</summary>
        public static string Log(Action run)
        {
            // The old writer is put back in finally, so a throwing run cannot leave standard error
            // captured.
            TextWriter stderr = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                run();
            }
            finally
            {
                Console.SetError(stderr);
            }
            return log.ToString();
        }

        private class Restart : AssemblyLoadContext
        {
            public Restart() : base(true)
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                // Only these two assemblies load afresh. Returning null lets every other assembly
                // resolve from the default context as usual.
                return name.Name == "Assembly-CSharp" || name.Name == "UnityEngine"
                    ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"))
                    : null;
            }
        }
    }
}
