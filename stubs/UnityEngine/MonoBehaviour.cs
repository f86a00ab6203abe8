// Stand-in for the Unity engine (UnityEngine): MonoBehaviour — coroutines and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        // Runs at once up to the first yield, as Unity does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_go.activeInHierarchy || m_destroyed)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_coroutines.Add(co);
            EngineHost.s_coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }

        public void StopAllCoroutines()
        {
            while (m_coroutines.Count > 0)
                m_coroutines[0].Stop();
        }

        public void Invoke(string methodName, float time) => AddInvoke(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => AddInvoke(methodName, time, repeatRate);

        void AddInvoke(string methodName, float time, float repeatRate) =>
            EngineHost.s_invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, due = Time.s_time + time, rate = repeatRate });

        public void CancelInvoke(string methodName) => EngineHost.s_invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);

        public bool IsInvoking(string methodName) => EngineHost.s_invokes.Exists(i => i.owner == (object)this && i.method == methodName);
    }
}
