// Plain stand-in for LeanTween (Dented Pixel): LTDescr, one tween and its settings; advanced by the LeanTween runner.
using System;
using UnityEngine;

public class LTDescr
{
    internal GameObject gameObject;
    internal bool hasGameObject;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool cancelled;
    internal bool forward = true;
    internal bool pingPong;
    internal bool useEstimatedTime;
    internal int createdFrame;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;

    // Captures the start value when the tween begins (after its delay).
    internal Action begin;
    // Applies the value for an eased fraction 0..1 of the way from start to end.
    internal Action<float> apply;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // True: the tween runs on unscaled time (so it moves while Time.timeScale is 0).
    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        this.useEstimatedTime = useEstimatedTime;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }

    public LTDescr setLoopType(LeanTweenType loopType)
    {
        pingPong = loopType == LeanTweenType.pingPong;
        return this;
    }

    // Advances by dt seconds; returns true when the tween has finished (and is to be removed).
    internal bool Advance(float dt)
    {
        if (!started)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f)
                {
                    return false;
                }
                dt = -delay;
                delay = 0f;
            }
            started = true;
            if (begin != null)
            {
                begin();
            }
        }

        passed += dt;
        const float Epsilon = 1e-5f;
        if (passed + Epsilon < time)
        {
            float t = passed / time;
            Apply(forward ? t : 1f - t);
            return false;
        }

        if (!pingPong)
        {
            Apply(1f);
            return true;
        }

        // Ping-pong: reach the end of this leg, then run the next leg the other way, for ever.
        Apply(forward ? 1f : 0f);
        passed = time > 0f ? Math.Max(0f, passed - time) : 0f;
        forward = !forward;
        return false;
    }

    private void Apply(float fraction)
    {
        if (apply != null)
        {
            apply(LeanTween.Ease(ease, fraction));
        }
    }
}
