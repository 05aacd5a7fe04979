// Plain stand-in for LeanTween (Dented Pixel): tweens of values, positions and rotations, driven by the engine's frame loop
// through a hidden runner ("~LeanTween", kept across scenes), on scaled time or, with setUseEstimatedTime(true), unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTweenRunner runner;

    static LeanTween()
    {
        Engine.OnReset += () =>
        {
            tweens.Clear();
            runner = null;
        };
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = Add(gameObject, time);
        d.apply = e =>
        {
            if (callOnUpdate != null)
            {
                callOnUpdate(Lerp(from, to, e));
            }
        };
        return d;
    }

    // Moves the world position.
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = Add(gameObject, time);
        Vector3 from = Vector3.zero;
        d.begin = () => from = gameObject.transform.position;
        d.apply = e => gameObject.transform.position = Lerp(from, to, e);
        return d;
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = Add(gameObject, time);
        Vector3 from = Vector3.zero;
        d.begin = () => from = gameObject.transform.localPosition;
        d.apply = e => gameObject.transform.localPosition = Lerp(from, to, e);
        return d;
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        LTDescr d = Add(gameObject, time);
        float from = 0f;
        d.begin = () => from = gameObject.transform.localPosition.x;
        d.apply = e =>
        {
            Vector3 p = gameObject.transform.localPosition;
            p.x = Lerp(from, to, e);
            gameObject.transform.localPosition = p;
        };
        return d;
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        LTDescr d = Add(gameObject, time);
        float from = 0f;
        d.begin = () => from = gameObject.transform.localPosition.y;
        d.apply = e =>
        {
            Vector3 p = gameObject.transform.localPosition;
            p.y = Lerp(from, to, e);
            gameObject.transform.localPosition = p;
        };
        return d;
    }

    // Turns the local Euler angle z.
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        LTDescr d = Add(gameObject, time);
        float from = 0f;
        d.begin = () => from = gameObject.transform.localEulerAngles.z;
        d.apply = e =>
        {
            Vector3 angles = gameObject.transform.localEulerAngles;
            angles.z = Lerp(from, to, e);
            gameObject.transform.localEulerAngles = angles;
        };
        return d;
    }

    // Calls callback after delayTime seconds (scaled time unless setUseEstimatedTime(true)).
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        LTDescr d = Add(null, delayTime);
        d.onComplete = callback;
        return d;
    }

    // Cancels every tween of that GameObject; their onComplete is not called.
    public static void cancel(GameObject gameObject)
    {
        if (ReferenceEquals(gameObject, null))
        {
            return;
        }
        foreach (LTDescr d in tweens)
        {
            if (d.hasGameObject && ReferenceEquals(d.gameObject, gameObject))
            {
                d.cancelled = true;
            }
        }
        tweens.RemoveAll(d => d.cancelled);
    }

    // The ends are exact, so a finished tween leaves exactly its end value.
    private static float Lerp(float from, float to, float e)
    {
        if (e == 1f)
        {
            return to;
        }
        return e == 0f ? from : from + (to - from) * e;
    }

    private static Vector3 Lerp(Vector3 from, Vector3 to, float e)
    {
        if (e == 1f)
        {
            return to;
        }
        return e == 0f ? from : from + (to - from) * e;
    }

    internal static float Ease(LeanTweenType ease, float t)
    {
        if (t >= 1f)
        {
            return 1f;
        }
        if (t <= 0f)
        {
            return 0f;
        }
        switch (ease)
        {
            case LeanTweenType.easeInSine:
                return 1f - (float)Math.Cos(t * Math.PI / 2.0);
            case LeanTweenType.easeInOutCubic:
                if (t < 0.5f)
                {
                    return 4f * t * t * t;
                }
                float u = -2f * t + 2f;
                return 1f - u * u * u / 2f;
            case LeanTweenType.easeInQuint:
                return t * t * t * t * t;
            case LeanTweenType.easeOutQuint:
                float v = 1f - t;
                return 1f - v * v * v * v * v;
            default:
                return t;
        }
    }

    private static LTDescr Add(GameObject gameObject, float time)
    {
        EnsureRunner();
        LTDescr d = new LTDescr();
        d.gameObject = gameObject;
        d.hasGameObject = !ReferenceEquals(gameObject, null);
        d.time = Math.Max(0f, time);
        d.createdFrame = Engine.FrameCount;
        tweens.Add(d);
        return d;
    }

    private static void EnsureRunner()
    {
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
    }

    // One frame: every tween made before this frame advances; finished ones apply their end value and are removed, then
    // their onComplete callbacks run (so a callback that cancels tweens cannot stop others finishing in the same frame).
    // A callback that throws is reported like an engine message and does not stop the other tweens.
    internal static void Update()
    {
        int frame = Engine.FrameCount;
        List<LTDescr> finished = new List<LTDescr>();
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.cancelled || d.createdFrame == frame)
            {
                continue;
            }
            if (d.hasGameObject && d.gameObject == null)
            {
                d.cancelled = true;
                tweens.Remove(d);
                continue;
            }
            float dt = d.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
            try
            {
                if (d.Advance(dt))
                {
                    tweens.Remove(d);
                    finished.Add(d);
                }
            }
            catch (Exception e)
            {
                tweens.Remove(d);
                Report(e);
            }
        }

        foreach (LTDescr d in finished)
        {
            if (d.onComplete == null)
            {
                continue;
            }
            try
            {
                d.onComplete();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }
    }

    private static void Report(Exception e)
    {
        string line = "Exception in LeanTween.Update: " + e.Message;
        Engine.Print(line);
        Engine.Errors.Add(line);
    }
}

// The hidden component that drives LeanTween from the engine's frame loop.
internal class LeanTweenRunner : MonoBehaviour
{
    private void Update()
    {
        LeanTween.Update();
    }
}
