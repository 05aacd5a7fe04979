/*
 * Spins its object about the Z axis at RPM degrees per second, every frame.
 */
using UnityEngine;

public class OrbitNodeVisualRotation : MonoBehaviour {
    public float RPM;
    Transform cTransform;

    void Awake()
    {
        cTransform = transform;
    }

    void Update()
    {
        cTransform.Rotate(Vector3.forward, RPM * Time.deltaTime);
    }
}
