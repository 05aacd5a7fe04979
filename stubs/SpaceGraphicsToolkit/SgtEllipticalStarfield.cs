// Plain stand-in for Space Graphics Toolkit (SGT): SgtEllipticalStarfield, a starfield; keeps its stretch settings, draws nothing.
using UnityEngine;

public class SgtEllipticalStarfield : MonoBehaviour
{
    public bool StretchToObservers;

    public float StretchScale = 1f;
}
