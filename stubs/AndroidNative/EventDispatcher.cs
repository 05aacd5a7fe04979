// Plain stand-in for Stan's Assets' event dispatcher (UnionAssets.FLE): no network.
// String-keyed listeners on a MonoBehaviour; the stand-in services raise them with dispatch.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
    public delegate void EventHandlerFunction();

    public delegate void DataEventHandlerFunction(CEvent e);

    /// <summary>What a DataEventHandlerFunction receives: the event's payload.</summary>
    public class CEvent
    {
        public CEvent(object data)
        {
            this.data = data;
        }

        public object data { get; private set; }
    }

    public class EventDispatcher : MonoBehaviour
    {
        private readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

        public void addEventListener(string eventName, EventHandlerFunction handler)
        {
            Add(eventName, handler);
        }

        public void addEventListener(string eventName, DataEventHandlerFunction handler)
        {
            Add(eventName, handler);
        }

        public void removeEventListener(string eventName, EventHandlerFunction handler)
        {
            Remove(eventName, handler);
        }

        public void removeEventListener(string eventName, DataEventHandlerFunction handler)
        {
            Remove(eventName, handler);
        }

        /// <summary>Calls every listener of eventName (a copy of the list, so a listener may remove itself).</summary>
        public void dispatch(string eventName)
        {
            dispatch(eventName, null);
        }

        public void dispatch(string eventName, object data)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(eventName, out list))
            {
                return;
            }
            foreach (Delegate handler in list.ToArray())
            {
                if (handler is EventHandlerFunction plain)
                {
                    plain();
                }
                else
                {
                    ((DataEventHandlerFunction)handler)(new CEvent(data));
                }
            }
        }

        private void Add(string eventName, Delegate handler)
        {
            if (handler == null)
            {
                return;
            }
            List<Delegate> list;
            if (!listeners.TryGetValue(eventName, out list))
            {
                list = new List<Delegate>();
                listeners[eventName] = list;
            }
            list.Add(handler);
        }

        private void Remove(string eventName, Delegate handler)
        {
            List<Delegate> list;
            if (handler != null && listeners.TryGetValue(eventName, out list))
            {
                int index = list.FindIndex(d => d.Equals(handler));
                if (index >= 0)
                {
                    list.RemoveAt(index);
                }
            }
        }
    }
}
