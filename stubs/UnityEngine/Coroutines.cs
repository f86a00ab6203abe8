// Stand-in for the Unity engine (UnityEngine): coroutines and what they can yield.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_seconds;
        double m_until = -1;

        public WaitForSecondsRealtime(float time) { m_seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0)
                    m_until = Time.s_unscaledTime + m_seconds;
                if (Time.s_unscaledTime < m_until)
                    return true;
                m_until = -1;
                return false;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_owner;
        readonly IEnumerator m_routine;
        object m_wait;
        int m_waitFrame;
        double m_waitUntil;
        Coroutine m_waiter;   // the coroutine that yielded this one: it goes on as soon as this one ends
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }

        internal bool WaitsForEndOfFrame => m_wait is WaitForEndOfFrame;

        internal bool Ready => Time.frameCount > m_waitFrame && m_wait switch
        {
            WaitForEndOfFrame => false,
            WaitForSeconds => Time.s_time >= m_waitUntil,
            CustomYieldInstruction c => !c.keepWaiting,
            AsyncOperation op => op.isDone,
            Coroutine co => co.m_done,
            _ => true,
        };

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        // Runs the routine up to its next yield; a nested IEnumerator runs as a coroutine of its own that this one waits for.
        internal void Advance()
        {
            while (!m_done)
            {
                bool more;
                try
                {
                    more = m_routine.MoveNext();
                }
                catch (Exception e)
                {
                    Messages.Log(e);
                    more = false;
                }
                if (!more || m_done)
                {
                    Stop();
                    if (!more && m_waiter != null && !m_waiter.m_done && m_waiter.m_wait == this)
                        m_waiter.Advance();
                    return;
                }
                m_wait = m_routine.Current;
                m_waitFrame = Time.frameCount;
                if (m_wait is WaitForSeconds w)
                    m_waitUntil = Time.s_time + w.m_seconds;
                else if (m_wait is CustomYieldInstruction c)
                    _ = c.keepWaiting;
                else if (m_wait is IEnumerator nested)
                    m_wait = m_owner.StartCoroutine(nested);
                if (!(m_wait is Coroutine child))
                    return;
                if (!child.m_done)
                {
                    child.m_waiter = this;
                    return;
                }
            }
        }
    }
}
