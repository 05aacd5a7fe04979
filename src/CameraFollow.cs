using UnityEngine;

/// <summary>
///
/// Camera Follow
///
/// This script has the camera look at an object.
/// The object can be the Main Character, an entity, or anything you decide to set as the
/// Follow Target.
///
/// </summary>

public class CameraFollow : MonoBehaviour
{
	//========================================
	// Inspector
	//========================================

	//--------------------
	// Camera
	//--------------------

	// Position
	public Vector3 LookAt = new Vector3(0f, 0f, 0f);
	public float MoveDampening;

	// Camera values
	public float Distance;
    public float Rotation = 0;
    public float Tilt;

	// Smoothing (change to true if you want smooth camera movement)
	public bool Smoothing;

	// The following values use Smoothing
    public float ZoomDampening;
    public float RotationDampening;
    public float TiltDampening;

	// Min and max values
    public float MinDistance;
    public float MaxDistance;
    public float MinTilt;
    public float MaxTilt;

	// Delegate getter function. This function signature should be something like:
	// public float GetTerrainHeightBasedOnTransformPosition(float x, float z) { }
	public System.Func<float, float, float> GetTerrainHeight;

	// Derives the terrain height from physics raycast
	public bool TerrainHeightViaPhysics = false;

	// Hit against these layers
	public LayerMask TerrainPhysicsLayerMask;

	// Extra Height for the target
	public float LookAtHeightOffset = 0;




	//--------------------
	// Advanced options
	//--------------------

	// Enable debug raycasting causing the camera to adjust its height relative to the target
	public bool TargetVisbilityViaPhysics = false;

	// Increase to keep the camera away from the camera casting area
	public float CameraRadius = 1f;

	// What layer the camera can NOT see through. Used for tilting when entities are too close, and also for the terrain height function
	// This layer mask should be the same one defined for the terrain itself.
	public LayerMask TargetVisibilityIgnoreLayerMask = 0;



	//--------------------
	// Follow
	//--------------------

	// Define a static rotation equal to the main character.
	// The camera follows the target and positions itself behind the target automatically
	public bool FollowBehind = false;

	// If follow behind is checked, this value is added to the initial camera rotation, like making the camera 15 degrees to the side
	public float FollowRotationOffset = 0;




	//--------------------

	// Delegate when the player begins to follow something
	public System.Action<Transform> OnBeginFollow;
	
	// Delegate when the player stops following something
	public System.Action<Transform> OnEndFollow;




	//--------------------
	// Debug
	//--------------------
	public bool ShowDebugCameraTarget = false;



	//========================================
	// Private
	//========================================

	// Initial values
	Vector3 _initialLookAt;
	/// <summary>
	/// Captured in Start from the inspector values, so ResetToInitialValues returns to those
	/// values, not to the Reset defaults.
	/// </summary>
	float _initialDistance = 0f;
	float _initialRotation = 0f;
	float _initialTilt = 0f;

	// Used for smoothing
	float _currDistance = 0f;
	float _currRotation = 0f;
	float _currTilt = 0f;

	// Any movement given to the camera is stored here
	// Remember that the axis will always be relative to the camera's position
	Vector3 _moveVector;

	// Camera target
	GameObject _target;
	MeshRenderer _targetRenderer;
	Transform _followTarget;
	bool _lastDebugCamera;

	// Caches
	Transform cTransform;
	private CameraShake CameraShake;

	//========================================

	protected void Reset()
	{
		// Unity calls Reset in the editor to fill in defaults; it does not run during play.
		Smoothing = true;
		LookAtHeightOffset = 0;

		TerrainHeightViaPhysics = false;
		TerrainPhysicsLayerMask = ~0;
		GetTerrainHeight = null;

		TargetVisbilityViaPhysics = false;
		CameraRadius = 1;
		TargetVisibilityIgnoreLayerMask = 0;

		// Position
		LookAt = new Vector3(0f, 0f, 0f);
		MoveDampening = 5f;

		// Zoom
		Distance = 16.0f;
		MinDistance = 8.0f;
		MaxDistance = 32.0f;
		ZoomDampening = 5.0f;

		// Rotation
		Rotation = 0f;
		RotationDampening = 5.0f;

		// Tilt
		Tilt = 45;
		MinTilt = 30f;
		MaxTilt = 85f;
		TiltDampening = 5.0f;

		FollowBehind = false;
		FollowRotationOffset = 0;
	}
	
	void Awake()
	{
		cTransform = transform;
		CameraShake = GetComponent<CameraShake>();
	}

	protected void Start()
	{
		// Freeze the rotation if we have a rigid body, so it doesn't look weird
		if(rigidbody)
			rigidbody.freezeRotation = true;

		// Automatically set up initial data based on current values
		_initialLookAt = LookAt;
		_initialDistance = Distance;
		_initialRotation = Rotation;
		_initialTilt = Tilt;

		// Set up initial smoothing values
		_currDistance = Distance;
		_currRotation = Rotation;
		_currTilt = Tilt;

		// Create target
		CreateTarget();
	}

	protected void Update()
	{
		// Toggles the marker only on change; _lastDebugCamera starts false to match the renderer
		// disabled in CreateTarget.
		if(_lastDebugCamera != ShowDebugCameraTarget && _targetRenderer != null)
		{
			_targetRenderer.enabled = ShowDebugCameraTarget;
			_lastDebugCamera = ShowDebugCameraTarget;
		}
	}

	protected void LateUpdate()
	{
		// Don't move the camera around if there's a follow target, otherwise the camera will fight with the follow
		if(IsFollowing)
		{
			// LookAt is rebuilt on both branches every frame, so the height offset added below
			// applies once rather than piling up.
			LookAt = _followTarget.position;
		}
		// Otherwise move the camera around based on the unfollowed position
		else
		{
			// Vertical input is dropped, and the move is turned by the yaw so it is
			// camera-relative: AddToPosition(0,0,1) at Rotation 90 moves LookAt by +1 on x.
			_moveVector.y = 0;
			LookAt += Quaternion.Euler(0f, Rotation, 0f) * _moveVector;
			LookAt.y = GetHeightAt(LookAt.x, LookAt.z);
		}

		// Add the look at height offset
		LookAt.y += LookAtHeightOffset;

		Tilt = Mathf.Clamp(Tilt, MinTilt, MaxTilt);
		Distance = Mathf.Clamp(Distance, MinDistance, MaxDistance);

		LookAt = new Vector3(LookAt.x, LookAt.y, LookAt.z);
		
		// Is smoothing turned on? If so, implement it
		if (Smoothing)
		{
			// LerpAngle takes the short way across 0/360, so rotation and tilt never swing the
			// long way round.
			_currRotation = Mathf.LerpAngle(_currRotation, Rotation, Time.deltaTime * RotationDampening);
			_currDistance = Mathf.Lerp(_currDistance, Distance, Time.deltaTime * ZoomDampening);
			_currTilt = Mathf.LerpAngle(_currTilt, Tilt, Time.deltaTime * TiltDampening);
			// The marker closes Time.deltaTime × MoveDampening of the gap per frame; at 0.1 and 60
			// fps that is about 0.17%.
			_target.transform.position = Vector3.Lerp(_target.transform.position, LookAt, Time.deltaTime * MoveDampening);
		}
		// Otherwise, just use the real values
		else
		{
			_currRotation = Rotation;
			_currDistance = Distance;
			_currTilt = Tilt;
			_target.transform.position = LookAt;
		}

		// Always reset the current move, otherwise movement will be relative to the target
		// and the camera will seem unrelated to this function
		_moveVector = Vector3.zero;

		// Extra behavior to force the camera pointing away from the direction if we're following something
		if(IsFollowing && FollowBehind)
			ForceFollowBehind();

		// Afterwards, move the camera
		UpdateCamera();

		// Adjust camera shake
		if(this.CameraShake) {
			this.CameraShake.UpdateShake();
		}
	}



	/// <summary>
	/// The 3D object that this camera is looking at
	/// </summary>
	public Transform CameraTarget { get { return _target.transform; } }



	/// <summary>
	/// Returns true if this camera is following something
	/// </summary>
	public bool IsFollowing { get { return FollowTarget != null; } }

	
	/// <summary>
	/// The target transform this camera is following (null if none)
	/// </summary>
	public Transform FollowTarget { get { return _followTarget; } }

	/// <summary>
	/// Reset camera to initial values
	/// </summary>
	/// <param name='includePosition'>
	/// Include reset position
	/// </param>
	/// <param name='snap'>
	/// Snap to position?
	/// </param>
	public void ResetToInitialValues(bool includePosition, bool snap = false)
	{
		if(includePosition)
		{
			LookAt = _initialLookAt;
		}
		
		Distance = _initialDistance;
		Rotation = _initialRotation;
		Tilt = _initialTilt;
		
		if(snap)
		{
			// Snapping also overwrites the smoothed values, so no easing follows.
			_currDistance = Distance;
			_currRotation = Rotation;
			_currTilt = Tilt;
			_target.transform.position = LookAt;
		}
	}
	
	/// <summary>
	/// Jump to a position, ending any auto-follow behavior.
	/// </summary>
	/// <param name='transform'>
	/// Target transform.
	/// </param>
	/// <param name='snap'>
	/// Snap to position?
	/// </param>
	public void JumpTo(Vector3 toPosition, bool snap = false)
	{
		// Ending the follow first is required, otherwise LateUpdate would overwrite LookAt from
		// the follow target.
		EndFollow();
		LookAt = toPosition;
		
		if(snap)
		{
			_target.transform.position = toPosition;
		}
	}

	/// <summary>
	/// Jump to a transform, ending any auto-follow behavior.
	/// </summary>
	/// <param name='transform'>
	/// Transform instance.
	/// </param>
	/// <param name='snap'>
	/// Snap to position?
	/// </param>
	public void JumpTo(Transform toTransform, bool snap = false)
	{
		JumpTo(toTransform.position, snap);
	}

	/// <summary>
	/// Jump to a GameObject, ending any auto-follow behavior.
	/// </summary>
	/// <param name='transform'>
	/// GameObject instance.
	/// </param>
	/// <param name='snap'>
	/// Snap to position?
	/// </param>
	public void JumpTo(GameObject toGameObject, bool snap = false)
	{
		JumpTo(toGameObject.transform.position, snap);
	}

	/// <summary>
	/// Begin following a transform.
	/// </summary>
	/// <param name='transform'>
	/// Transform instance.
	/// </param>
	/// <param name='snap'>
	/// Snap to position?
	/// </param>
	public void Follow(Transform followTarget, bool snap = false)
	{
		// The old target receives OnEndFollow before it is replaced; passing null only ends the
		// follow.
		if(_followTarget != null && OnEndFollow != null)
			OnEndFollow(_followTarget);

		_followTarget = followTarget;

		if(_followTarget != null)
		{
			// Snap sets LookAt only; the marker still eases there at MoveDampening.
			if(snap)
				LookAt = _followTarget.position;
			if(OnBeginFollow != null)
				OnBeginFollow(_followTarget);
		}
	}

	/// <summary>
	/// Begin following a transform, given a GameObject.
	/// </summary>
	/// <param name='transform'>
	/// GameObject instance.
	/// </param>
	/// <param name='snap'>
	/// Snap to position?
	/// </param>
	public void Follow(GameObject followTarget, bool snap = false)
	{
		Follow(followTarget.transform, snap);
	}

	/// <summary>
	/// Eneds any follow behavior.
	/// </summary>
	public void EndFollow()
	{
		// The cast selects the Transform overload.
		Follow((Transform)null);
	}

	/// <summary>
	/// Adds to the x, y and z position dependent on the direction of the camera rotation
	/// </summary>
	/// <param name='dx'>
	/// Dx.
	/// </param>
	/// <param name='dy'>
	/// Dy.
	/// </param>
	/// <param name='dz'>
	/// Dz.
	/// </param>
	public void AddToPosition(float dx, float dy, float dz)
	{
		// Accumulates until the next LateUpdate, which applies and clears it. It has no effect
		// while following.
		_moveVector += new Vector3(dx, dy, dz);
	}
	
	/// <summary>
	/// Gets the height based on what function has been set in the delegate.
	/// If none are set, terrain height is zero.
	/// </summary>
	/// <returns>
	/// The height of the terrain.
	/// </returns>
	/// <param name='x'>
	/// The x position that has been specified in the delegate.
	/// </param>
	/// <param name='z'>
	/// The z position that has been specified in the delegate.
	/// </param>
	float GetHeightAt(float x, float z)
	{
		if(GetTerrainHeight != null)
			return GetTerrainHeight(x, z);

		return 0;
	}

	/// <summary>
	/// Updates the camera's rotation based on a number of parameters
	/// </summary>
	void UpdateCamera()
	{
		// Set tilt and rotation
		Quaternion rotation = Quaternion.Euler(_currTilt, _currRotation, 0);
		
		// Set distance
		Vector3 distanceVector = new Vector3(0.0f, 0.0f, -_currDistance);
		
		// Rotate that location
		Vector3 finalPosition = rotation * distanceVector + _target.transform.position;

		// If this camera is orthographic, then send the distance as the size
		if (camera.orthographic)
		{
			camera.orthographicSize = _currDistance;
		}
		
		// Set new transform values for cached transform
		cTransform.rotation = rotation;
		// The camera sits _currDistance back along its own view axis from the marker: tilt 0,
		// rotation 0 and distance 16 place it 16 units toward -z.
		cTransform.position = finalPosition;
	}

	/// <summary>
	/// Creates the target.
	/// </summary>
	void CreateTarget()
	{
		// The sphere is the smoothed look-at point. Its collider and renderer are off, so it
		// neither collides nor shows unless ShowDebugCameraTarget is set.
		_target = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		_target.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		_target.renderer.material.color = Color.green;

		// disable the collider and the mesh renderer
		Collider collider = _target.GetComponent<Collider>();

		if(collider != null)
			collider.enabled = false;

		_targetRenderer = _target.GetComponent<MeshRenderer>();
		_targetRenderer.enabled = false;

		_target.name = "CameraTarget";
		_target.transform.position = LookAt;
	}

	/// <summary>
	/// Returns true if the distance to the follow target is less than 'sqrDistance'.
	/// Returns true automatically if this instance isn't following a transform.
	/// </summary>
	/// <returns>
	/// Determines whether the position distance to target is less than the squared distance specified.
	/// </returns>
	/// <param name='sqrDistance'>
	/// Squared distance.
	/// </param>
	bool DistanceToTargetIsLessThan(float sqrDistance)
	{
		// Compares on the horizontal plane only, against a squared distance: pass 4 to test for
		// within 2 units.
		if(!IsFollowing)
			return true;

		Vector3 p1 = _target.transform.position;
		Vector3 p2 = _followTarget.position;
		p1.y = p2.y = 0;

		// Calc the vector from p1 to p2
		Vector3 relP2P1 = p1 - p2;

		// Calc the distance from p1 and p2
		float distance = relP2P1.sqrMagnitude;

		return distance < sqrDistance;
	}

	/// <summary>
	/// If we're following something, positions the camera in the behind of what we're following
	/// based on its forward direction. Camera tilt if automatic
	/// 
	/// The target should also have a camera anchor to make this function work. If we don't have that,
	/// it means that the camera is going to have weird alignment when the target rotates.
	/// </summary>
	void ForceFollowBehind()
	{
		// Get the following target's forward
		Vector3 forward = _followTarget.transform.forward * -1;

		// Get the angle from where we are now, and where our following target is supposed to be in terms of forward/back
        float forwardAngle = Vector3.Angle(Vector3.forward, forward);

		// The angle is right or left?
		float angleIsRightOrLeft = Vector3.Dot(forward, Vector3.right) > 0 ? 1f : -1f;

		// Set the magic rotation variable. 180 is for us to look behind the character. 
		_currRotation = Rotation = (180 + (angleIsRightOrLeft * forwardAngle)) + FollowRotationOffset;
	}
}
