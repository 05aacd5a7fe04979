// Plain stand-in for the GameAnalytics SDK (GA.API.Business, GA.API.Design): no network.
// Events are recorded in order; Engine.Reset clears them.
using System.Collections.Generic;
using UnityEngine;

namespace GA.API
{
    public static class Business
    {
        /// <summary>Every business event as "eventName currency amount".</summary>
        public static List<string> Events = new List<string>();

        static Business()
        {
            Engine.OnReset += () => Events.Clear();
        }

        public static void NewEvent(string eventName, string currency, int amount)
        {
            Events.Add(eventName + " " + currency + " " + amount);
        }
    }

    public static class Design
    {
        /// <summary>Every design event name.</summary>
        public static List<string> Events = new List<string>();

        static Design()
        {
            Engine.OnReset += () => Events.Clear();
        }

        public static void NewEvent(string eventName)
        {
            Events.Add(eventName);
        }
    }
}
