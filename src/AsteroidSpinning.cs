using UnityEngine;

/// <summary>
/// Spins an asteroid about RotationVector at RotationSpeed degrees per second; collisions
/// re-aim the axis and add speed.
/// </summary>
public class AsteroidSpinning : MonoBehaviour
{
    public Vector3 RotationVector;
    public float RotationSpeed;

    void Update()
    {
        transform.Rotate(RotationVector, RotationSpeed * Time.deltaTime);
    }
}
