using UnityEngine;

/// <summary>
/// RPM is degrees per second: 90 gives a quarter turn each second.
/// </summary>
public class RingRotation : MonoBehaviour
{
    public float RPM;
    Transform cTransform;

    void Awake()
    {
        cTransform = transform;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        cTransform.Rotate(Vector3.forward, RPM * Time.deltaTime);
	}
}
