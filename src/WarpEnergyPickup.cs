/*
 * Runs a pooled warp-energy pickup. It despawns itself when its lifetime runs out unless it was
 * picked up. A touch from a player in FreeRoam grants a warp bonus and tweens the pickup toward
 * the main camera for one second before despawning. OnSpawned counts it on the scene and reads its
 * lifetime from the selected level, while OnDespawned undoes the count and clears pickedUp so the
 * pooled instance can be reused.
 */
using UnityEngine;

public class WarpEnergyPickup : MonoBehaviour {

	private Transform cTransform;
	private bool pickedUp = false;

	public float EnergyPickupTTL {get;set;}

	void Awake()
	{
		cTransform = transform;
		EnergyPickupTTL = 10f;
	}

	void Update()
	{
		// Visual effects
		EnergyPickupTTL -= Time.deltaTime;
		EnergyPickupTTL = Mathf.Clamp(EnergyPickupTTL, 0f, 9999f);

		// The pickedUp test keeps the timeout from despawning the pickup while its collection
		// tween is still running.
		if( EnergyPickupTTL == 0f && pickedUp == false )
		{
			PathologicalGames.PoolManager.Pools["Pickups"].Despawn(cTransform);
		}
	}

	void OnTriggerEnter(Collider coll)
	{
		if(coll.tag == "Player" && pickedUp == false && coll.gameObject.GetComponent<PlayerController>().PlayerState == PlayerState.FreeRoam)
		{
			pickedUp = true;
			GameController.Instance.BonusUp(BonusType.Warp);
			GameController.Instance.EarnedWarpEnergyPickups++;
			LeanTween.move(gameObject, Camera.main.transform.position, 1f).setEase(LeanTweenType.linear).setOnComplete(() =>
			                     {
				cTransform.position = Vector3.zero;
				PathologicalGames.PoolManager.Pools["Pickups"].Despawn(cTransform);
			}
			);
		}
	}

	void OnSpawned()
	{
		GameController.Instance.WarpEnergyPickupsOnScene++;
		EnergyPickupTTL = GlobalController.Instance.SelectedLevel.WPickup.PTTL;
		// The radii sum to 17, so a pickup spawned within 17 units of the world origin, a squared
		// distance under 289, is removed at once.
		if(CheckCollision(2, cTransform.position, 15f, Vector3.zero))
		{                
			pickedUp = true;
			PathologicalGames.PoolManager.Pools["Pickups"].Despawn(cTransform);
		}
	}
	void OnDespawned()
	{
		GameController.Instance.WarpEnergyPickupsOnScene--;
		pickedUp = false;
	}

	/// <summary>
	/// Update does not run while disabled, so the lifetime only counts down while the pickup is on
	/// screen.
	/// </summary>
	void OnBecameVisible () { enabled = true; }
	void OnBecameInvisible () { enabled = false; }

	public bool CheckCollision(float radiusA, Vector3 OriginA, float RadiusB, Vector3 OriginB)
	{
		return Mathf.Abs((OriginA-OriginB).sqrMagnitude) < Mathf.Abs((radiusA+RadiusB)*(radiusA+RadiusB));
	}
}
