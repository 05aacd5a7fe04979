// Plain stand-in for Forcefield_Mobile (shield shader asset): holds the shield material (wired by the host) and records the
// last hit; draws nothing.
using UnityEngine;

public class Forcefield_Mobile : MonoBehaviour
{
    public Material mat;

    private Vector3 lastHitPoint;
    private float lastHitAlpha;
    private int hitCount;

    public void OnHit(Vector3 hitPoint, float hitAlpha)
    {
        lastHitPoint = hitPoint;
        lastHitAlpha = hitAlpha;
        hitCount++;
    }
}
