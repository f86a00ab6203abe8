/*
 * Process-wide event bus that uses any object as the event type. Listeners of two delegate shapes,
 * with or without a data argument, share one list per type. Adding the same delegate twice is
 * ignored. Dispatch calls the listeners in the order they were added and passes data only to
 * AY_EventHandler listeners. The UpdateListener overloads add or remove based on a flag, and
 * RemoveListenerOfObject drops every handler whose target is the given object.
 */
using System;
using System.Collections.Generic;

namespace RalbeVex.Public
{
    public delegate void AY_EventHandler(object data);

    public delegate void AY_EmptyHandler();

    /// <summary>按事件类型分发事件，监听者可以带数据或不带数据。</summary>
    public class AY_EventDispatcher
    {
        public static readonly AY_EventDispatcher Instance = new AY_EventDispatcher();

        private Dictionary<object, List<Delegate>> listeners = new Dictionary<object, List<Delegate>>();

        public void Dispatch(object eventType, object data)
        {
            if (!listeners.ContainsKey(eventType))
                return;

            // Looping over a copy lets handlers add or remove listeners during a dispatch; a
            // handler removed mid-dispatch still runs this time.
            foreach (Delegate handler in listeners[eventType].ToArray())
            {
                // Only the two Add overloads put delegates in the lists, so anything that is not
                // an AY_EventHandler is an AY_EmptyHandler.
                if (handler is AY_EventHandler)
                    ((AY_EventHandler)handler)(data);
                else
                    ((AY_EmptyHandler)handler)();
            }
        }

        public void AddListener(object eventType, AY_EventHandler handler)
        {
            Add(eventType, handler);
        }

        public void AddListener(object eventType, AY_EmptyHandler handler)
        {
            Add(eventType, handler);
        }

        public void RemoveListener(object eventType, AY_EventHandler handler)
        {
            Remove(eventType, handler);
        }

        public void RemoveListener(object eventType, AY_EmptyHandler handler)
        {
            Remove(eventType, handler);
        }

        public bool HasListener(object eventType, AY_EventHandler handler)
        {
            return Has(eventType, handler);
        }

        public bool HasListener(object eventType, AY_EmptyHandler handler)
        {
            return Has(eventType, handler);
        }

        public void UpdateListener(bool toAdd, object eventType, AY_EventHandler handler)
        {
            if (toAdd)
                Add(eventType, handler);
            else
                Remove(eventType, handler);
        }

        public void UpdateListener(bool toAdd, object eventType, AY_EmptyHandler handler)
        {
            if (toAdd)
                Add(eventType, handler);
            else
                Remove(eventType, handler);
        }

        /// <summary>移除obj的所有监听（界面卸载时）</summary>
        public void RemoveListenerOfObject(object obj)
        {
            foreach (List<Delegate> handlers in listeners.Values)
            {
                // Static-method handlers have a null Target, so passing null removes all of them.
                // Lists that become empty stay in the dictionary.
                handlers.RemoveAll((handler) => { return handler.Target == obj; });
            }
        }

        private void Add(object eventType, Delegate handler)
        {
            if (!listeners.ContainsKey(eventType))
                listeners[eventType] = new List<Delegate>();

            // Delegates are equal when they have the same method and target, so a duplicate Add
            // registers once and one Remove takes it away.
            if (!listeners[eventType].Contains(handler))
                listeners[eventType].Add(handler);
        }

        private void Remove(object eventType, Delegate handler)
        {
            // Removing from an event type that has no listeners does nothing.
            if (listeners.ContainsKey(eventType))
                listeners[eventType].Remove(handler);
        }

        private bool Has(object eventType, Delegate handler)
        {
            return listeners.ContainsKey(eventType) && listeners[eventType].Contains(handler);
        }
    }
}
