// Stand-in for the Unity engine (UnityEngine): Component, Behaviour (the lifecycle) and script messages by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Components pass lookups, names, tags and messages on to their GameObject. Behaviour.Refresh
    /// keeps a behaviour in step with its object's state: it sends Awake once, sends OnEnable or
    /// OnDisable on each change, and queues Start. Messages finds a handler by name through
    /// reflection and caches the lookup for each type. When a handler returns an IEnumerator, it is
    /// started as a coroutine, and any exception is written to the error stream.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_go;

        public GameObject gameObject => m_go;
        public Transform transform => m_go.transform;
        public override string name { get => m_go.name; set => m_go.name = value; }
        public string tag { get => m_go.tag; set => m_go.tag = value; }

        public T GetComponent<T>() => m_go.GetComponent<T>();
        public Component GetComponent(Type type) => m_go.GetComponent(type);
        public void GetComponents<T>(List<T> results) => m_go.GetComponents(results);
        public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            m_go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => m_go.SendMessage(methodName, null, options);

        internal virtual void Refresh() { }
    }

    // Behaviours (scripts and the engine's own behaviours) get Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy.
    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken, m_live, m_started, m_dying;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                Refresh();
            }
        }

        public bool isActiveAndEnabled => m_live;

        internal override void Refresh()
        {
            if (m_go.m_template || m_destroyed)
                return;
            bool active = !m_dying && m_go.activeInHierarchy;
            if (!active && this is MonoBehaviour mb)
                mb.StopAllCoroutines();
            if (active && !m_awoken)
            {
                m_awoken = true;
                Messages.Send(this, "Awake");
                if (m_destroyed)
                    return;
            }
            bool live = m_awoken && m_enabled && !m_dying && m_go.activeInHierarchy;
            if (live == m_live)
                return;
            m_live = live;
            if (!live)
                Messages.Send(this, "OnDisable");
            else
            {
                Messages.Send(this, "OnEnable");
                if (!m_started)
                    EngineHost.s_startQueue.Add(this);
            }
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        // The most-derived declaration with that name (any visibility, at most one parameter).
        internal static MethodInfo Find(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
            return s_methods[(type, name)] = found;
        }

        internal static bool Send(Component target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
                return false;
            Call(target, m, arg);
            return true;
        }

        internal static void Call(Component target, MethodInfo m, object arg = null)
        {
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Log(e is TargetInvocationException t ? t.InnerException : e);
            }
        }

        internal static void Log(Exception e) => Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
    }
}
