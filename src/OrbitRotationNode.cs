using UnityEngine;

/// <summary>
/// RPM is degrees per second here: 36 gives one turn in 10 s.
/// </summary>
public class OrbitRotationNode : MonoBehaviour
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
