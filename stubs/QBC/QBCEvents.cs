// Plain stand-in for the QBC purchase-verification client's QBCEvents (listeners by event type): no network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QBC
{
    public class QBCEvents
    {
        private static readonly QBCEvents events = new QBCEvents();

        private readonly Dictionary<Type, Delegate> listeners = new Dictionary<Type, Delegate>();

        static QBCEvents()
        {
            // The listeners belonged to objects Engine.Reset has destroyed.
            Engine.OnReset += () => events.listeners.Clear();
        }

        public static QBCEvents instance
        {
            get { return events; }
        }

        public void AddListener<T>(Action<T> listener)
        {
            Delegate current;
            listeners.TryGetValue(typeof(T), out current);
            listeners[typeof(T)] = Delegate.Combine(current, listener);
        }

        public void RemoveListener<T>(Action<T> listener)
        {
            Delegate current;
            if (listeners.TryGetValue(typeof(T), out current))
            {
                listeners[typeof(T)] = Delegate.Remove(current, listener);
            }
        }

        // Calls the listeners of T's events.
        internal void Raise<T>(T e)
        {
            Delegate current;
            if (listeners.TryGetValue(typeof(T), out current) && current != null)
            {
                ((Action<T>)current)(e);
            }
        }
    }
}
