// Plain stand-in for NGUI (Tasharen Entertainment): UIRect, the base of widgets and panels; keeps an alpha value.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}
