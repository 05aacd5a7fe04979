// Plain stand-in for NGUI (Tasharen Entertainment): UIFollowTarget, a UI element that follows a world object; keeps the target, nothing drawn.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;

    public void Init()
    {
    }
}
