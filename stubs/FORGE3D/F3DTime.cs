// Plain stand-in for FORGE3D's effects timer: F3DTime runs timers on scaled time from its own Update; F3DTime.time is the
// instance that woke last.
using System;
using System.Collections.Generic;
using UnityEngine;

public class F3DTime : MonoBehaviour
{
    public static F3DTime time;

    private class Timer
    {
        public int Id;
        public float Rate;
        public int TicksLeft;
        public float Elapsed;
        public int StartFrame;
        public Action Callback;
    }

    private readonly List<Timer> timers = new List<Timer>();
    private int nextId = 1;

    static F3DTime()
    {
        Engine.OnReset += () => time = null;
    }

    private void Awake()
    {
        time = this;
    }

    private void OnDestroy()
    {
        if (ReferenceEquals(time, this))
        {
            time = null;
        }
    }

    // Calls callBack every `rate` seconds of scaled time, `ticks` times, counting from the next frame; returns the timer's id.
    // A timer whose callback belongs to a destroyed object is dropped.
    public int AddTimer(float rate, int ticks, Action callBack)
    {
        Timer timer = new Timer { Id = nextId++, Rate = Math.Max(0f, rate), TicksLeft = ticks, StartFrame = Engine.FrameCount, Callback = callBack };
        if (timer.TicksLeft > 0 && callBack != null)
        {
            timers.Add(timer);
        }
        return timer.Id;
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        int frame = Engine.FrameCount;
        foreach (Timer timer in timers.ToArray())
        {
            if (timer.StartFrame == frame)
            {
                continue;
            }
            UnityEngine.Object owner = timer.Callback.Target as UnityEngine.Object;
            if (!ReferenceEquals(owner, null) && owner == null)
            {
                timers.Remove(timer);
                continue;
            }
            timer.Elapsed += dt;
            while (timer.TicksLeft > 0 && timer.Elapsed + 1e-5f >= timer.Rate)
            {
                timer.Elapsed -= timer.Rate;
                timer.TicksLeft--;
                if (timer.TicksLeft == 0)
                {
                    timers.Remove(timer);
                }
                try
                {
                    timer.Callback();
                }
                catch (Exception e)
                {
                    string line = "Exception in F3DTime.Update: " + e.Message;
                    Engine.Print(line);
                    Engine.Errors.Add(line);
                }
                if (timer.Rate <= 0f)
                {
                    break;
                }
            }
        }
    }
}
