// Plain stand-in for NGUI (Tasharen Entertainment): UIProgressBar, holding a value between 0 and 1.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
