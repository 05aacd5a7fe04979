/*
 * A pooled homing mine. While idle at its spawner, it checks in FixedUpdate whether any living
 * player comes within ActivationRadius plus 1. If so, it locks onto that player and a coroutine
 * arms it after ActivationDelay. Once armed, Update turns it toward the target, moves it along its
 * local velocity and counts its lifetime down. It explodes when the lifetime runs out, when it
 * touches a player or an obstacle, or when laser damage drains its energy. Exploding starts the
 * parent spawner's respawn timer and returns the mine to the "Mines" pool. InitMine resets a mine
 * for each reuse.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class Mine : MonoBehaviour {
	
	public Vector3 velocity = Vector3.zero;
	public GameObject MineArea;
	public float TurningSpeed { get; set; }
	public float MineLifetime { get; set; }
	public float MineEnergy { get; set; }
	private Transform cTransform; 
	private Transform pTransform; 
	private float ActivationRadius;
	public MineSpawner ParentSpawner { get; set; }
	public float ActivationDelay { get; set; }
	public bool IsActivated;
	private bool IsDetonated; 
	private bool IsDelayed;
	private float DelayedActivation;
	private float lastBlinkTime;
	private Quaternion rotationTo;
	private PlayerController LockedPlayer;

	void Awake () {
		cTransform = transform;
		IsActivated = false;	
		IsDetonated = false;	
		IsDelayed = false;	
	}

	void Start () {
		
	}
	
	/// <summary>
	/// The atan2 angle minus 90 degrees points the mine's local +Y axis at the target, and velocity
	/// is applied in local space, so the mine flies forward. The beep interval is lifetime × 0.05
	/// with a floor of 0.2 s. With 7 s left it beeps every 0.35 s, and below 4 s every 0.2 s.
	/// </summary>
	void Update () {
		if (IsActivated)
		{
			Vector3 dir = pTransform.position - cTransform.position;
			dir.Normalize();
			float rotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			rotationTo = Quaternion.Euler(0f, 0f, rotation - 90);
			cTransform.localRotation = Quaternion.Lerp(cTransform.localRotation, rotationTo, TurningSpeed * Time.deltaTime);
			cTransform.Translate(velocity * Time.deltaTime);

			MineLifetime -= Time.deltaTime;
			MineLifetime = Mathf.Clamp(MineLifetime, 0f, 100f);
			float delay = MineLifetime * 0.05f;
			delay = Mathf.Clamp (delay, 0.2f, 100f);

			if(Time.time > lastBlinkTime + delay)
			{
				lastBlinkTime = Time.time;
				MasterAudio.PlaySound3DFollowTransformAndForget("MineFollow", cTransform);
			}

			// Lifetime is clamped at 0, so this exact comparison is reached once it runs out.
			if (MineLifetime == 0f)
			{
				IsActivated = false;
				MineExplode(false);
			}
			else if (LockedPlayer.PlayerState == PlayerState.Dead)
				InitMine ();
		}

		// Counts down every frame whether armed or not. FixedUpdate only looks for players once
		// this reaches 0, so a freshly reset mine cannot lock on for ActivationDelay seconds.
		DelayedActivation -= Time.deltaTime;
		DelayedActivation = Mathf.Clamp(DelayedActivation, 0f, 999f);
	}

	/// <summary>
	/// The player is treated as a circle of radius 1, so lock-on happens within ActivationRadius +
	/// 1. Only the first living player found in list order is locked.
	/// </summary>
	void FixedUpdate() {
		if (!IsActivated && !IsDetonated && !IsDelayed && DelayedActivation == 0)
		{
			for (int i = 0; i < GameController.Instance.Players.Count; i++)
			{
				if (GameController.Instance.Players[i].PlayerState != PlayerState.Dead && 
				    CheckCollision (1.0f, cTransform.position, ActivationRadius, GameController.Instance.Players[i].PlayerTransform.position))
				{
					IsDelayed = true;
					LockedPlayer = GameController.Instance.Players[i];
					pTransform = LockedPlayer.PlayerTransform;
					MasterAudio.PlaySound3DFollowTransformAndForget("MineLock", cTransform);
					MineArea.SetActive(false);
					StartCoroutine ("DealyedActivation");
					break;
				}
			}
		}
	}

    void OnTriggerEnter(Collider coll) {
		if (coll.tag == "Player")
		{
			if (IsActivated && !IsDetonated && !IsDelayed)
			{
				coll.gameObject.GetComponent<PlayerController>().MineHit(coll.transform.position);
				IsActivated = false;
				MineExplode(false);
			}
		}
		else if (coll.tag == "Asteroid" || coll.tag == "EAsteroid" || coll.tag == "Sun" || coll.tag == "Crystal" 
		         || coll.tag == "Turret" || coll.tag == "LaserTurret" || coll.tag == "EnergyDepot")
		{
			if (IsActivated && !IsDetonated && !IsDelayed)
			{
				IsActivated = false;
				MineExplode(false);
			}
		}
	}

	/// <summary>
	/// Energy is clamped at 0 and the mine only explodes when it reaches exactly 0. Blue player
	/// lasers also award the mine bonus. Red UFO lasers destroy it with a drop but no bonus. Any
	/// other laser type leaves it intact at zero energy.
	/// </summary>
	public void LaserHit(LaserType LaserType, float damage) {
		if (!IsDetonated) {
			MineEnergy -= damage;
			MineEnergy = Mathf.Clamp(MineEnergy, 0f, 999f);

			if (MineEnergy == 0f)
			{
				switch (LaserType)
				{
				case LaserType.PlayerBlue:
					IsActivated = true;
					MineExplode(true);
					GameController.Instance.BonusUp(BonusType.Mine);
					break;
				case LaserType.UfoRed:
					IsActivated = true;
					MineExplode(true);
					break;
				}
			}
		}
	}

	/// <summary>
	/// The coroutine is stopped first so a mine destroyed while still waiting cannot arm
	/// afterwards.
	/// </summary>
	private void MineExplode(bool WithDrop) 
	{
		StopCoroutine ("DealyedActivation");
		IsDetonated = true;
		rotationTo = Quaternion.identity;

		ParentSpawner.ActivateTimer();
		PoolManager.Pools["Explosions"].Spawn("WFXM_Explosion Simple", cTransform.position, Quaternion.identity);
		MasterAudio.PlaySound3DFollowTransformAndForget("MineExplosion", null);
		PoolManager.Pools["Mines"].Despawn(cTransform);

		// Two independent draws: about 5% gives a warp energy pickup, otherwise about 9.5% (0.95 ×
		// 0.1) gives an energy pickup.
		if (WithDrop)
		{
			if (Random.value > 0.95)
				PoolManager.Pools["Pickups"].Spawn("WarpEnergyPickup", cTransform.position, Quaternion.identity);
			else if (Random.value > 0.9)
				PoolManager.Pools["Pickups"].Spawn("EnergyPickup", cTransform.position, Quaternion.identity);
		}
	}

	/// <summary>
	/// Compares squared distance with squared radius sum, so no square root is needed. Radii 1 and
	/// 10 collide when the centres are closer than 11, meaning a squared distance below 121.
	/// </summary>
	public bool CheckCollision(float radiusA, Vector3 OriginA, float RadiusB, Vector3 OriginB)
	{
		return Mathf.Abs((OriginA - OriginB).sqrMagnitude) < Mathf.Abs((radiusA + RadiusB) * (radiusA + RadiusB));
	}

	/// <summary>
	/// Started and stopped by this exact name string, so the method name and both calls must match.
	/// Skips arming if the mine exploded during the wait, and snaps the rotation straight at the
	/// target instead of easing in.
	/// </summary>
	IEnumerator DealyedActivation() {
		yield return new WaitForSeconds (ActivationDelay);
		if (!IsDetonated)
		{
			IsActivated = true;
			IsDelayed = false;	
			
			Vector3 dir = pTransform.position - cTransform.position;
			dir.Normalize();
			float rotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			cTransform.rotation = Quaternion.Euler(0f, 0f, rotation - 90);
			
			LeanTween.cancel(gameObject);
		}
	}

	/// <summary>
	/// The trigger area is scaled to 2 × radius + 4, so a radius of 10 gives 24. Clearing all three
	/// flags lets FixedUpdate look for players again once DelayedActivation runs out.
	/// </summary>
	public void InitMine() {
		DelayedActivation = ActivationDelay;
		ActivationRadius = ParentSpawner.ActivationRadius;
		float radius = ActivationRadius * 2 + 4f;
		MineArea.transform.localScale = new Vector3 (radius, radius, radius);
		if (ParentSpawner != null)
			cTransform.position = ParentSpawner.cTransform.position;
		IsDetonated = false;	
		IsActivated = false;	
		IsDelayed = false;	
		MineArea.SetActive(true);
	}
}
