/*
 * Gives each subclass one shared component through Instance, which reuses one already in the scene
 * or else creates a persistent GameObject for it. CreateInstance forces that lookup and runs
 * OnCreate, and OnApplicationQuit drops the static reference.
 */
using UnityEngine;

namespace DevelopEngine
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {

        /// <summary>
        /// Each closed generic type has its own static field, so every subclass T holds a separate
        /// instance.
        /// </summary>
        private static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(T)) as T;
                    if (instance == null)
                    {
                        instance = new GameObject("_" + typeof(T).Name).AddComponent<T>();
                        DontDestroyOnLoad(instance);
                    }
                }
                return instance;
            }
        }

        void OnApplicationQuit()
        {
            if (instance != null)
            {
                instance = null;
            }
        }

        public static T CreateInstance()
        {
            if (Instance != null)
            {
                // OnCreate runs on every CreateInstance call, not only the first.
                Instance.OnCreate();
            }

            return Instance;
        }

        protected virtual void OnCreate()
        {

        }
    }
}
