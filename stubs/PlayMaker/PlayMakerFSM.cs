// Plain stand-in for PlayMaker (Hutong Games): PlayMakerFSM runs no state machine; SendEvent runs the handler the host
// registered for that event on this object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private readonly Dictionary<string, Action> handlers = new Dictionary<string, Action>();

    // Host-facing: what SendEvent(eventName) does on this object.
    public void AddHandler(string eventName, Action handler)
    {
        handlers[eventName] = handler;
    }

    public void SendEvent(string eventName)
    {
        Action handler;
        if (eventName != null && handlers.TryGetValue(eventName, out handler) && handler != null)
        {
            handler();
        }
        else
        {
            Engine.Print("PlayMaker: no handler for " + eventName + " on " + gameObject.name);
        }
    }
}
