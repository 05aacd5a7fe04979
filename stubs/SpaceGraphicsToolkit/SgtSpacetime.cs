// Plain stand-in for Space Graphics Toolkit (SGT): SgtSpacetime, the space-time grid effect; keeps its brightness, draws nothing.
using UnityEngine;

public class SgtSpacetime : MonoBehaviour
{
    public float Brightness = 1f;

    public void PreWarm()
    {
    }
}
