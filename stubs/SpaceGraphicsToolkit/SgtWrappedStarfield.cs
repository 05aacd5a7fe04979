// Plain stand-in for Space Graphics Toolkit (SGT): SgtWrappedStarfield, a wrapping starfield; keeps its brightness and stretch, draws nothing.
using UnityEngine;

public class SgtWrappedStarfield : MonoBehaviour
{
    public float Brightness = 1f;

    public float StretchScale = 1f;
}
