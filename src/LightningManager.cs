/*
 * Works like a lightning charger that turns its own transform and runs in FixedUpdate. It locks
 * onto the first FreeRoam player within Radius, aims the lightning at them and adds energy each
 * physics step. It lets them go, stopping the effect and its sound, once they leave range or
 * FreeRoam.
 */
using UnityEngine;
using Lightning;
using CodeStage.AntiCheat.ObscuredTypes;

public class LightningManager : MonoBehaviour 
{
	public GameObject LightningGO;
	public ObscuredFloat Radius = 10f;
	public ObscuredFloat ChargeBonus = 1.01f;
	private Transform cTransform;
	private LightningObject Lightning;
	private PlayerController LockedPlayer;

	void Awake () 
	{
		cTransform = transform;
		Lightning = LightningGO.GetComponent<LightningObject>();
	}
	
	void FixedUpdate () 
	{
		if(LockedPlayer == null)
		{
			// Players are tested in list order, and the first match wins.
			for(int i = 0 ; i < Singleton<GameController>.Instance.Players.Count ; i++)
			{
				if(Singleton<GameController>.Instance.Players[i].PlayerState != PlayerState.Dead &&
					Singleton<GameController>.Instance.Players[i].PlayerState == PlayerState.FreeRoam &&
					CheckCollision(1.0f, cTransform.position, (float)Radius, Singleton<GameController>.Instance.Players[i].PlayerTransform.position))
				{
					LockedPlayer = Singleton<GameController>.Instance.Players[i];
					Lightning.Target = LockedPlayer.PlayerTransform;

					Vector3 vectorToTarget = LockedPlayer.PlayerTransform.position - cTransform.position;
					vectorToTarget.Normalize();
					float angleToTarget = Mathf.Atan2( vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
					// Atan2 measures from +x, and subtracting 90 turns the transform's up axis
					// toward the player.
					cTransform.rotation = Quaternion.Euler(0, 0, angleToTarget - 90);

					MasterAudio.PlaySoundAndForget("Lightning");
					LightningGO.SetActive(true);
					break;
				}
			}
		}
		else 
		{
			if(LockedPlayer.PlayerState != PlayerState.FreeRoam || !CheckCollision(1.0f, cTransform.position, (float)Radius, LockedPlayer.PlayerTransform.position))
			{
				LockedPlayer = null;
				LightningGO.SetActive(false);
				MasterAudio.StopAllOfSound("Lightning");
			}
			if(LockedPlayer != null)
			{
				Vector3 vectorToTarget = LockedPlayer.PlayerTransform.position - cTransform.position;
				vectorToTarget.Normalize();
				float angleToTarget = Mathf.Atan2( vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
				cTransform.rotation = Quaternion.Euler(0, 0, angleToTarget - 90);

				// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the charge
				// added here is still per second.
				LockedPlayer.CurrentEnergy += LockedPlayer.EnergyMovementCost * ChargeBonus * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// True when the circles overlap, that is when the distance is strictly below radiusA +
	/// RadiusB; with 1 and Radius 10 this means closer than 11 units.
	/// </summary>
	public bool CheckCollision(float radiusA, Vector3 OriginA, float RadiusB, Vector3 OriginB)
    {   
        
        Vector3 vDist = OriginA - OriginB;
        float sqrLen  = vDist.sqrMagnitude;

        if (Mathf.Abs(sqrLen) < Mathf.Abs((float)((radiusA + RadiusB) * (radiusA + RadiusB)))) return true;

        return false;        
    }

    void OnDrawGizmos()
    {
    	Gizmos.color = Color.cyan;
    	Gizmos.DrawWireSphere(transform.position, Radius);
    }
}
