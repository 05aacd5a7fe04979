// Plain stand-in for NGUI (Tasharen Entertainment): UIWidget, a coloured UI element; alpha is the colour's alpha. Nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
    private Color mColor = Color.white;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            mColor = c;
        }
    }
}
