// Stand-in for the Unity engine (UnityEngine): the base Object (destroyed-is-null, Destroy, Instantiate, Find) and ScriptableObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed Object compares equal to null and tests false. Destroy queues an object for
    /// EngineHost.Step to remove, and the Find methods scan the components of active scene
    /// GameObjects.
    /// </summary>
    public class Object
    {
        static int s_lastId;
        readonly int m_id = ++s_lastId;
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get => m_name; set => m_name = value; }

        internal static bool Alive(Object o) => o is not null && !o.m_destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object a, Object b)
        {
            bool aLive = Alive(a), bLive = Alive(b);
            return aLive && bLive ? ReferenceEquals(a, b) : aLive == bLive;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => m_id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Deferred to the end of the frame (EngineHost.Step), as Unity does.
        public static void Destroy(Object obj)
        {
            if (Alive(obj) && !EngineHost.s_destroyQueue.Contains(obj))
                EngineHost.s_destroyQueue.Add(obj);
        }

        public static void DestroyObject(Object obj) => Destroy(obj);

        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        /// <summary>
        /// Does nothing here, whereas Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            Cloner.Instantiate(original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object =>
            Cloner.Instantiate(original, parent, false, go =>
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            });

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.s_objects)
                if (go.activeInHierarchy && go.GetComponent(type) is Component c)
                    return c;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in EngineHost.s_objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components)
                        if (c is T t)
                            found.Add(t);
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
    }
}
