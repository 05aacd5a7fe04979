/*
 * Swings the transform's local Euler angles between random offsets around a saved rest rotation
 * while shaking is on. Unity does not call UpdateShake itself, so a caller must invoke it each
 * frame. StartShake saves the current rotation as the rest point, and StopShake snaps back to it.
 * Every ShakeIntensity seconds a new target is picked: a unit-sphere point scaled per axis by
 * ShakeForce and added to the rest rotation.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
	
	public Vector3 ShakeForce {get;set;}
	public float ShakeIntensity {get;set;}
	private Vector3 ShakeF, ShakeT, StartRotation = Vector3.zero;
	private bool Shaking = false;

	private Transform cTransform;

	private float Timer = 0;
	
	void Awake()
	{
		cTransform = transform;
	}

	// Use this for initialization
	void Start () {
		StartRotation = cTransform.localEulerAngles;
		ShakeT = StartRotation;
		ShakeF = StartRotation;
	}
	
	public void StartShake()
	{
		StartRotation = cTransform.localEulerAngles;
		Shaking = true;
	}
	
	public void StopShake()
	{
		Shaking = false;
		ShakeForce = Vector3.zero;
		cTransform.localEulerAngles = StartRotation;
		ShakeT = StartRotation;
		ShakeF = StartRotation;
	}

	public bool IsShaking()
	{
		return Shaking;
	}
	
	public void UpdateShake()
	{
		if(Shaking == true)
		{
			Timer+=Time.deltaTime;
			if(Timer > ShakeIntensity)
			{
				cTransform.localEulerAngles = Vector3.Lerp(ShakeF, ShakeT, 1f);
				Timer = 0;
				Vector3 newSF = UnityEngine.Random.insideUnitSphere;
				newSF = new Vector3(newSF.x * ShakeForce.x, newSF.y * ShakeForce.y, newSF.z * ShakeForce.z);
				ShakeF = ShakeT;
				ShakeT = StartRotation + newSF;
			}
			else
			{
				// Blends from the previous target to the next by elapsed fraction; with
				// ShakeIntensity 0.1 and Timer 0.05 the angles sit halfway.
				cTransform.localEulerAngles = Vector3.Lerp(ShakeF, ShakeT, Timer/ShakeIntensity);
			}
		}
		else
		{
			Timer = 0;
		}
		
	}
}
