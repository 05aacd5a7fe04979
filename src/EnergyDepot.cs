using UnityEngine;
using PathologicalGames;

/// <summary>
/// Breakable depot: player lasers drain its energy, at zero it hides, scatters pickups and respawns
/// after TimeToSpawn seconds or when the player dies.
/// </summary>
public class EnergyDepot : MonoBehaviour {

	#region DEPOT VARS
	public GameObject DepotVisual;
	public float DepotEnergy = 400f;	// energía necesaria para destruir el depósito
	float cDepotEnergy;// energía que le queda al deposito

	public float TimeToSpawn = 5f;		// tiempo que esta destruido el deposito
	float cTimeToSpawn;
	public int EnergySpawn = 10;		// Cantidad de esferas que salen al destruirlo
	public float SpawnRange = 20f;		// Rango de esparcimiento de las esferas

	Transform cTransform;	// mi transform

	bool IsDetonated = false;	// para saber si el deposito esta destruido o no. Usado para empezar el respawn

	#endregion

	#region RESET VARS
	public bool ResetOnPK = false;
	bool Reseted = false;
	#endregion
	
	#region MONO METHODS
	void Awake() {
		cTransform = transform;
		cTimeToSpawn = TimeToSpawn;
		cDepotEnergy = DepotEnergy;
	}
	void Update() {
		// PARA EL TIEMPO DE RESPAWN
		if(IsDetonated) {
			cTimeToSpawn -= Time.deltaTime;
			// Clamping to 0 makes the exact == 0 test below reliable once the timer runs out.
			cTimeToSpawn = Mathf.Clamp( cTimeToSpawn, 0, 999);
			// si me quedo sin tiempo, respawneo el deposito, o lo pongo de nuevo en su estado original
			if(cTimeToSpawn == 0 || GameController.Instance.RealPlayer.PlayerState == PlayerState.Dead) {
				ResetDepot();
			}
		}

		// Reset on reincarnation
		if(ResetOnPK && !Reseted) {
			if(GameController.Instance.RealPlayer.PlayerState == PlayerState.Dead) {
				Reseted = true;
				// Despawns every pickup in the pool, not just the ones this depot scattered.
				PoolManager.Pools["Pickups"].DespawnAll();
				ResetDepot();
			}
		}
		else if(Reseted && GameController.Instance.RealPlayer.PlayerState != PlayerState.Dead) {
			Reseted = false;
		}

	}
	#endregion

	void ResetDepot() {
		DepotVisual.SetActive(true); // respawneo el deposito
		cDepotEnergy = DepotEnergy;	// y su energia vuelve a lo original
		IsDetonated = false;
		cTimeToSpawn = TimeToSpawn;
	}

	public void LaserHit( LaserType LaserType, float damage ) { // un laser nos ha golpeado
		if(!IsDetonated) { // si no estamos destruidos, vamos bajando la energía
			cDepotEnergy -= damage;
			// Upper clamp of 999 caps the value, so a DepotEnergy above 999 still breaks at 0 but
			// health bookkeeping never exceeds 999.
			cDepotEnergy = Mathf.Clamp( cDepotEnergy, 0, 999); // de paso dejo la energía en 0 o más
			if(cDepotEnergy == 0) {
				// Only player lasers can destroy the depot; other types drain energy to 0 but
				// leave it standing until a player hit lands.
				switch(LaserType) {
					case LaserType.PlayerBlue:
						DepotExplode();
						Singleton<GameController>.Instance.BonusUp(BonusType.Ufo);
						break;
					default: break; 
				}								
			}
		}
	}
	

	void DepotExplode() { // explota el deposito
		IsDetonated = true;// y me pongo en cola de respawn
		PoolManager.Pools["Explosions"].Spawn("UfoExplosion", cTransform.position, Quaternion.identity); // spawn efecto visual
		
		MasterAudio.PlaySound3DFollowTransformAndForget("MineExplosion");
		DepotVisual.SetActive(false); // escondo el deposito hasta que se respawnee
		// EnergySpawn of 0 or less spawns no pickups.
		for(int i=0; i<EnergySpawn; i++) { // saco X cantidad de esferas y las dejo en el campo de juego
			GameController.Instance.SpawnRPickup(cTransform.position, SpawnRange);
		}
	}

	void OnDrawGizmos() { 
		Gizmos.color = Color.yellow; 
		Gizmos.DrawWireSphere(transform.position, SpawnRange); 
	} 


}
