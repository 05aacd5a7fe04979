/*
 * When taken from the pool, starts a timer of DespawnDelay seconds whose callback returns this
 * impact effect to the Projectiles pool.
 */
using UnityEngine;
using PathologicalGames;

public class LaserImpactDespawn : MonoBehaviour {

	public float DespawnDelay;

	Transform cTransform;

	void Awake() {
		cTransform = transform;
	}

	public void OnSpawned() {
		F3DTime.time.AddTimer(DespawnDelay,1,DespawnOnTimer);
	}

	public void DespawnOnTimer() {
		PoolManager.Pools["Projectiles"].Despawn(cTransform);
	}

}
