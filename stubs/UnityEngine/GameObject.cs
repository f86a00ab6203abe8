// Stand-in for the Unity engine (UnityEngine): GameObject — components, activation, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A GameObject keeps its Transform, or a RectTransform that replaces it, at index 0 of the
    /// component list. It joins EngineHost's scene list unless it is a prefab template, and
    /// SetActive refreshes every behaviour in its subtree. Component searches walk that list and
    /// the Transform hierarchy, skipping inactive objects unless told otherwise.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal readonly bool m_template;   // a loaded prefab: not in the scene, never awake
        internal bool m_active = true;
        internal bool m_dying;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            m_template = template;
            Attach(typeof(Transform));
            if (!template)
                EngineHost.s_objects.Add(this);
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && !m_dying && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_active == value)
                return;
            m_active = value;
            RefreshTree();
        }

        // Brings every behaviour of this subtree in line with its active/enabled state (Awake, OnEnable, OnDisable).
        internal void RefreshTree()
        {
            foreach (Component c in m_components.ToArray())
                c.Refresh();
            foreach (Transform child in transform.m_children.ToArray())
                child.gameObject.RefreshTree();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = Attach(type);
            c.Refresh();
            return c;
        }

        // Adds a component without any message; a RectTransform takes the Transform's place.
        internal Component Attach(Type type)
        {
            if (type == typeof(Transform) && m_components.Count > 0 || type == typeof(RectTransform) && transform is RectTransform)
                return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            if (c is RectTransform rt)
            {
                Transform old = transform;
                m_components[0] = rt;
                rt.TakeOver(old);
            }
            else
                m_components.Add(c);
            return c;
        }

        public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_components)
                if (c is T t)
                    results.Add(t);
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_components)
                if (c is T t)
                    found.Add(t);
            foreach (Transform child in go.transform.m_children)
                Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found)
                    return found;
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in m_components.ToArray())
                    received |= Messages.Send(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
    }
}
