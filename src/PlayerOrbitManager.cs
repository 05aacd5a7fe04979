/*
 * Runs a per-frame state machine on Player.PlayerState. In FreeRoam the player's position is
 * tested against each orbital object's ring radius, and a hit moves to LockToOrbit. LockToOrbit
 * parents the player to that node's lock-on node and works out which side the orbit lies on.
 * EnterOrbit sets the landing node's spin direction and RPM from the player's speed, and OnOrbit
 * turns the node's RPM back into player speed. LeaveOrbit releases the node and returns to
 * FreeRoam. OrbitNodeGO and PlayerLockOnNode are shared across states and are filled in FreeRoam
 * before the later states read them.
 */
using UnityEngine;

public class PlayerOrbitManager : MonoBehaviour {

	private GameObject 		OrbitNodeGO, PlayerLockOnNode;
	private PlayerController Player;

	/// <summary>
	/// Only the sign of Direction matters; it picks the left or right branch in EnterOrbit.
	/// </summary>
	private float Direction, targetAngle;
	private Vector3 localDir;
	private Quaternion localRotation, rotationTo;
	
	private float RingLength;
	/// <summary>
	/// Seconds left before lastLandedGo may be landed on again; it counts down and stops at zero
	/// each frame.
	/// </summary>
	private float timeTillLand = 0f;

	private GameObject lastLandedGo;

	void Awake()
	{
		Player = GetComponent<PlayerController>();
		lastLandedGo = gameObject; // Player start position
	}

	void Update()
	{
		timeTillLand-=Time.deltaTime;
		timeTillLand = Mathf.Clamp(timeTillLand, 0f, 99f);

		switch(Player.PlayerState)
		{
		case PlayerState.FreeRoam:
			for(int i =0; i < GameController.Instance.OrbitalObjects.Count; i++)
			{
				OrbitNodeGO = GameController.Instance.OrbitalObjects[i];
				float radius = OrbitNodeGO.GetComponent<PlanetOrbitNode>().PlayerOrbitRing.Radius;
				// With radiusA 0 this asks whether the player point lies inside the ring: radius
				// 10 and distance 8 give 64 < 100, a hit.
				if(CheckCollision(0, transform.position, radius, OrbitNodeGO.transform.position))
				{
					// Only the orbit just left is skipped; the remaining orbits are still checked.
					if(lastLandedGo == OrbitNodeGO && timeTillLand > 0f)
						continue;

					PlayerLockOnNode = OrbitNodeGO.GetComponent<PlanetOrbitNode>().PlayerLockOnNode;
					Player.PlayerState = PlayerState.LockToOrbit;
					lastLandedGo = OrbitNodeGO;
					break;
				}
			}
			break;
		case PlayerState.LockToOrbit:
			Player.OrbitNodeGO = OrbitNodeGO;
			Player.PlayerTransform.SetParent(PlayerLockOnNode.transform, true);

			Vector3 dirToTarget = OrbitNodeGO.transform.position - Player.PlayerTransform.position;
			// The sign shows which side of the player's forward direction the orbit centre lies
			// on, measured about transform.up.
			Direction = Vector3.Dot(Vector3.Cross(transform.up, dirToTarget), Player.PlayerTransform.forward);

			Player.PlayerState = PlayerState.EnterOrbit;
			Player.PlayerTransform.Translate(Player.velocity*Time.deltaTime);
			break;
		case PlayerState.EnterOrbit:

			// Clamp for distance train
			Player.velocity.y = Mathf.Clamp(Player.velocity.y, Player.MinSpeed, Player.MaxSpeed);

			// Get ring length
			RingLength = OrbitNodeGO.GetComponent<PlanetOrbitNode>().PlayerOrbitRing.Radius * 2 * Mathf.PI;

			// Determine movement direction and speed
			if(Direction > 0)
			{
				Player.PlayerMovementState = PlayerMovementState.MoveLeft;
				PlayerLockOnNode.GetComponent<OrbitLandingNode>().Clockwise = false;
				// RPM is speed over circumference: radius 5 gives a length of about 31.4, so speed
				// 20 gives about 0.64; the clockwise branch stores it negated.
				PlayerLockOnNode.GetComponent<OrbitLandingNode>().RPM = Player.velocity.y / RingLength;
			}
			else
			{
				Player.PlayerMovementState = PlayerMovementState.MoveRight;
				PlayerLockOnNode.GetComponent<OrbitLandingNode>().Clockwise = true;
				PlayerLockOnNode.GetComponent<OrbitLandingNode>().RPM = -(Player.velocity.y / RingLength);
			}

			// Lock node
			PlayerLockOnNode.GetComponent<OrbitLandingNode>().Locked = true;

			// Set state
			Player.PlayerState = PlayerState.OnOrbit;

			PlayerLockOnNode.GetComponent<OrbitLandingNode>().StartAcceleration();

			MasterAudio.PlaySound3DFollowTransformAndForget("OrbitLanding", Player.PlayerTransform);
			break;
		case PlayerState.OnOrbit:
			// Apply velocity
			Player.velocity.y = PlayerLockOnNode.GetComponent<OrbitLandingNode>().RPM * RingLength;
			if(Player.velocity.y < 0)
			{
				Player.velocity.y*=-1;
			}			
			break;
		case PlayerState.LeaveOrbit:
			MasterAudio.PlaySound3DFollowTransformAndForget("ChargeJump", Player.PlayerTransform);
			Player.PlayerTransform.parent = null;
			PlayerLockOnNode.GetComponent<OrbitLandingNode>().Locked = false;
			PlayerLockOnNode.GetComponent<OrbitLandingNode>().StopAcceleration();
			PlayerLockOnNode = null;
			OrbitNodeGO = null;
			Player.PlayerState = PlayerState.FreeRoam;
			Player.PlayerMovementState = PlayerMovementState.MoveForward;
			// Starts the window in which FreeRoam skips the orbit just left, so the player is not
			// caught by it again at once.
			timeTillLand = 1.5f;
			break;
		}
	}

	public bool CheckCollision(float radiusA, Vector3 OriginA, float RadiusB, Vector3 OriginB)
	{
		// Compares squared distance with the squared sum of radii, so no square root is taken; a
		// distance exactly equal to the sum is not a hit.
		return Mathf.Abs((OriginA-OriginB).sqrMagnitude) < Mathf.Abs((radiusA+RadiusB)*(radiusA+RadiusB));
	}

	/// <summary>
	/// Releases the orbit at once, as the LeaveOrbit state does, but plays no sound, sets no
	/// landing cooldown and tolerates a missing lock-on node.
	/// </summary>
	public void LeaveOrbit()
	{
		Player.PlayerTransform.parent = null;
		if (PlayerLockOnNode) {
			PlayerLockOnNode.GetComponent<OrbitLandingNode> ().Locked = false;
			PlayerLockOnNode.GetComponent<OrbitLandingNode> ().StopAcceleration ();
			PlayerLockOnNode = null;
		}
		OrbitNodeGO = null;
		Player.PlayerState = PlayerState.FreeRoam;
		Player.PlayerMovementState = PlayerMovementState.MoveForward;
	}
}
