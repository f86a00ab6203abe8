// Stand-in for the Unity engine (UnityEngine): the frame loop that the start and the tests drive, Time, and Destroy's work.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Time holds clocks that only EngineHost.Step moves. Step plays one frame in a fixed order:
    /// queued Start calls, Update, ready coroutines, due Invoke calls, LateUpdate, end-of-frame
    /// coroutines and then the Destroy queue. DestroyNow tears down each queued object, sending
    /// OnDisable and OnDestroy where due. RunRealtime paces Step at about 30 frames a second
    /// against a stopwatch.
    /// </summary>
    public static class Time
    {
        internal static double s_time, s_unscaledTime;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)s_time;
        public static float unscaledTime => (float)s_unscaledTime;
        /// <summary>
        /// This is the unscaled clock, which moves only in Step, whereas Unity's
        /// realtimeSinceStartup keeps counting real time even within a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_unscaledTime;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class EngineHost
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
        }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Behaviour> s_startQueue = new List<Behaviour>();
        internal static readonly List<Behaviour> s_updaters = new List<Behaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<Object> s_destroyQueue = new List<Object>();

        // Live root GameObjects in creation order.
        public static IReadOnlyList<GameObject> Roots => s_objects.Where(go => go.transform.m_parent == null).ToList();

        // One frame of dt seconds (scaled by Time.timeScale for the scaled clock).
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.s_unscaledTime += dt;
            Time.s_time += Time.deltaTime;

            while (s_startQueue.Count > 0)
            {
                Behaviour[] batch = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (Behaviour b in batch)
                    if (b.m_live && !b.m_started && !b.m_destroyed)
                    {
                        b.m_started = true;
                        if (Messages.Find(b.GetType(), "Update") != null || Messages.Find(b.GetType(), "LateUpdate") != null)
                            s_updaters.Add(b);
                        Messages.Send(b, "Start");
                    }
            }
            s_updaters.RemoveAll(b => b.m_destroyed);

            SendToUpdaters("Update");
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && co.Ready)
                    co.Advance();
            foreach (Invocation inv in s_invokes.ToArray())
                if (inv.due <= Time.s_time && s_invokes.Contains(inv))
                {
                    if (inv.rate > 0)
                        inv.due += inv.rate;
                    else
                        s_invokes.Remove(inv);
                    if (Object.Alive(inv.owner))
                        Messages.Send(inv.owner, inv.method);
                }
            s_invokes.RemoveAll(inv => !Object.Alive(inv.owner));
            SendToUpdaters("LateUpdate");
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && co.WaitsForEndOfFrame)
                    co.Advance();
            s_coroutines.RemoveAll(co => co.m_done);

            while (s_destroyQueue.Count > 0)
            {
                Object[] batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
        }

        static void SendToUpdaters(string message)
        {
            foreach (Behaviour b in s_updaters.ToArray())
                if (b.m_live)
                    Messages.Send(b, message);
        }

        // Frames at about 30 per second, sleeping so that wall-clock time and Time.time advance together.
        public static void RunRealtime(float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            while (last < seconds)
            {
                int wait = (int)((last + 1 / 30.0 - clock.Elapsed.TotalSeconds) * 1000);
                if (wait > 0)
                    Thread.Sleep(wait);
                double now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
            }
        }

        // Sends a message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every behaviour of every active object.
        public static void SendToAll(string message, object arg)
        {
            foreach (GameObject go in s_objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components.ToArray())
                        if (c is Behaviour)
                            Messages.Send(c, message, arg);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj) || obj is Transform)
                return;
            if (obj is Behaviour b)
            {
                b.m_dying = true;
                b.Refresh();
                Finish(b);
                b.m_go.m_components.Remove(b);
            }
            else if (obj is GameObject go)
            {
                var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                foreach (GameObject g in tree)
                    g.m_dying = true;
                go.RefreshTree();
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_components.ToArray())
                        Finish(c);
                go.transform.Detach();
                foreach (GameObject g in tree)
                {
                    g.m_destroyed = true;
                    s_objects.Remove(g);
                }
            }
            else if (obj is Component comp)
            {
                comp.m_destroyed = true;
                comp.m_go.m_components.Remove(comp);
            }
            else
                obj.m_destroyed = true;
        }

        static void Finish(Component c)
        {
            if (c is Behaviour b && b.m_awoken && !b.m_go.m_template)
                Messages.Send(b, "OnDestroy");
            c.m_destroyed = true;
        }
    }
}
