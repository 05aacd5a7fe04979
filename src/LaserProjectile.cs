/*
 * Moves a pooled laser shot along its local up axis and applies its hit. OnSpawned resets the hit
 * flags and the timer; Update advances the shot at velocity units per second until lifeTime runs
 * out (100 and 5 give about 500 units) and then returns it to the Projectiles pool. OnTriggerEnter
 * records the first collider this shot's side may hit, and the next Update spawns the impact
 * effect and sound, passes damage to the target chosen by its tag, and despawns the shot.
 */
using UnityEngine;
using PathologicalGames;

public class LaserProjectile : MonoBehaviour {
	public LaserType LaserType;
	public PlayerController WhoFired;

	[HideInInspector]
	public float lifeTime = 5; // tiempo de vida
	[HideInInspector]
	public float velocity = 100f; // velocidad
	[HideInInspector]
	public float LaserDamage = 5f; // daño

	Transform cTransform;

	/// <summary>
	/// OnTriggerEnter writes isHit and hitPoint and Update reads them; isFXSpawned keeps the impact
	/// handling to a single run.
	/// </summary>
	bool isHit=false;
	bool isFXSpawned=false;
	Collider hitPoint;
	float timer=0;

	void Awake() {
		cTransform = GetComponent<Transform>(); // transform

	}

	/// <summary>
	/// Runs on each reuse from the pool, so state left from the previous flight has to be cleared
	/// here.
	/// </summary>
	public void OnSpawned() {
		// todo a 0
		isHit = false; 
		isFXSpawned = false;
		timer = 0;
	}

	void OnProjectileDestroy() {
		timer = 0;
		PoolManager.Pools["Projectiles"].Despawn(cTransform);
	}

	void Update() {
		if (!isHit) {
			Vector3 velStep = cTransform.up * Time.deltaTime * velocity;
			
			if (timer >= lifeTime) { // kill por tiempo
				OnProjectileDestroy();
			}
			cTransform.position += velStep; // avanzo
		} else { //kill por hit
			if( !isFXSpawned ) {
				GameObject SceneGo = hitPoint.gameObject;
				if(SceneGo != null ) {
					
					
					// player shoots
					switch (LaserType) {
						case LaserType.PlayerBlue:
							// FXx normal para todos los impactos
							PoolManager.Pools["Projectiles"].Spawn("LaserImpact", hitPoint.ClosestPointOnBounds(cTransform.position), Quaternion.identity);
							MasterAudio.PlaySound3DAndForget("LaserImpact", hitPoint.collider.gameObject.transform);	// sound fx for each collision
							
							// MineHit
							if(SceneGo.tag.Equals("Mine")) {
								SceneGo.GetComponent<Mine>().LaserHit( LaserType.PlayerBlue, LaserDamage );
							}
							// UfoHit
							if(SceneGo.tag.Equals("Ufo")) {
								SceneGo.GetComponent<Ufo>().LaserHit( LaserType.PlayerBlue, LaserDamage, WhoFired );
							}
							if(SceneGo.tag.Equals("LaserTurret")) {
								SceneGo.GetComponent<LaserTurretT>().LaserHit( LaserType.PlayerBlue, LaserDamage );
							}
							if(SceneGo.tag.Equals("EnergyDepot")) {
								SceneGo.GetComponent<EnergyDepotT>().LaserHit( LaserType.PlayerBlue, LaserDamage );
							}
							if(SceneGo.tag.Equals("EAsteroid")) {
								SceneGo.GetComponent<EAsteroid>().LaserHit( LaserType.PlayerBlue, LaserDamage );
								
							}
							
							break;
						
						// alien shoots
						case LaserType.UfoRed:
							// FXx normal para todos los impactos
							PoolManager.Pools["Projectiles"].Spawn("LaserImpactAlien", hitPoint.ClosestPointOnBounds(cTransform.position), Quaternion.identity);
							MasterAudio.PlaySound3DAndForget("LaserImpact", hitPoint.collider.gameObject.transform);	// sound fx for each collision
							
							// PlayerHit
							if(SceneGo.tag.Equals("Player")) {
								// A player hit first raises the shield and then applies the
								// damage.
								SceneGo.GetComponent<PlayerController>().ActivateShield( hitPoint.ClosestPointOnBounds(SceneGo.transform.position) );
								SceneGo.GetComponent<PlayerController>().AddLaserDamage( LaserDamage );
							}
							// EncmyAstHit
							if(SceneGo.tag.Equals("EAsteroid")) {
								SceneGo.GetComponent<EAsteroid>().LaserHit( LaserType.UfoRed, LaserDamage );	
							}
							
							// MinHit
							if(SceneGo.tag.Equals("Mine")) {
								SceneGo.GetComponent<Mine>().LaserHit( LaserType.UfoRed, LaserDamage );
								
							}
							
							break;
	
						default: 
							break;
							
						
	
					}
				}
				isFXSpawned = true;
			
				// destruccion del laser
				OnProjectileDestroy();
			}
		}
		// The timer also counts on the hit frame; OnSpawned and OnProjectileDestroy set it back to
		// 0.
		timer += Time.deltaTime;
	}
	
	/// <summary>
	/// Only the first qualifying collider counts; later triggers are ignored until OnSpawned clears
	/// isHit.
	/// </summary>
	void OnTriggerEnter(Collider coll) { // colision
		if (!isHit) {
			switch(LaserType) {
				//player
				case LaserType.PlayerBlue:
					// Player shots pass through the player, other lasers and every pickup tag.
					if(coll.gameObject.tag !=  "Player" && coll.gameObject.tag !=  "LaserProjectile" && coll.gameObject.tag !=  "EnergyPickup" && coll.gameObject.tag !=  "WarpEnergyPickup" && coll.gameObject.tag !=  "RegularPickup") {
						isHit = true;
						hitPoint = coll;
					}
					break;
					
				//alien
				case LaserType.UfoRed:
					// Alien shots pass through ufos, laser turrets, other lasers and every pickup
					// tag.
					if(coll.gameObject.tag !=  "Ufo" && coll.gameObject.tag != "LaserTurret" && coll.gameObject.tag !=  "LaserProjectile" && coll.gameObject.tag !=  "EnergyPickup" && coll.gameObject.tag !=  "WarpEnergyPickup" && coll.gameObject.tag !=  "RegularPickup" ) {
						isHit = true;
						hitPoint = coll;
					}
					break;
				default:
					break;
					
			}
		}
	}
}
