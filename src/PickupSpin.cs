using UnityEngine;

/// <summary>
/// Disabled in Awake, so rotation only advances while a renderer on this object is visible.
/// </summary>
public class PickupSpin : MonoBehaviour
{
	// Cached transform
	Transform mTrans;

	public Vector3 rotationsPerSecond = new Vector3(0, 0.1f, 0);

	/// <summary>
	/// This script now automatically disables itself and enables only when the
	/// object corresponding to it becomes visible on the screen.
	/// </summary>
	void Awake () { enabled = false; }

	// Use this for initialization
	void Start () { mTrans = transform; }

	/// <summary>
	/// The script is now based on per-second deltaTime, instead of per-frame,
	/// which means the number you put into rotationsPerSecond now corresponds
	/// to the rotations per second. No more dividing by 100.
	/// </summary>

	void Update () { ApplyDelta(Time.deltaTime); }

	public void ApplyDelta (float delta)
	{
		// rotationsPerSecond is in full turns, so 360 converts to degrees: 0.1 turns/s over a 0.5
		// s frame is 18 degrees.
		delta *= 360f;
		Quaternion rot = Quaternion.Euler(rotationsPerSecond * delta);
		// Multiplying on the right spins about the object's own local axes.
		mTrans.localRotation = mTrans.localRotation * rot;
	}

	void OnBecameVisible () { enabled = true; }
	void OnBecameInvisible () { enabled = false; }
}
