/*
 * Locks onto the first living player within Radius of the tower, points RotationGO and the
 * lightning effect at them, and adds energy to them each frame while they stay in range and in
 * FreeRoam. Awake sets up or disables the ground circle once. Update then either scans for a
 * target or keeps the current lock, and stops the effect and its sound on release.
 */
using UnityEngine;
using Lightning;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;

public class ChargeTower : MonoBehaviour 
{
	public GameObject LightningGO;
    public GameObject RotationGO;
	public ObscuredFloat Radius = 10f;
	public ObscuredFloat ChargeBonus = 1.01f;
	public bool TowerCircleEnabled = true;

    private Transform crTransform;
	public ParticleSystem TowerCircle;
	private Transform cTransform;
	private LightningObject Lightning;
	private PlayerController LockedPlayer;

	void Awake () 
	{
		cTransform = transform;
        crTransform = RotationGO.transform;
		Lightning = LightningGO.GetComponent<LightningObject>();
		if(TowerCircleEnabled)
		{
			// The particle size follows the radius: with Radius 10 the circle starts at 10*2+4 =
			// 24 units.
			TowerCircle.startSize = (float)Radius*2 + 4f;
			TowerCircle.Play();
		}
		else 
		{
			TowerCircle.enableEmission = false;
		}
	}
	
	void Update () 
	{        
		if(LockedPlayer == null)
		{
			// Players are tested in list order and the loop breaks on the first match, so with
			// several in range the earliest one in the list wins.
			for(int i = 0 ; i < Singleton<GameController>.Instance.Players.Count ; i++)
			{
				if(Singleton<GameController>.Instance.Players[i].PlayerState != PlayerState.Dead &&
					CheckCollision(1.0f, cTransform.position, (float)Radius, Singleton<GameController>.Instance.Players[i].PlayerTransform.position))
				{
					LockedPlayer = Singleton<GameController>.Instance.Players[i];
					Lightning.Target = LockedPlayer.PlayerTransform;

					Vector3 vectorToTarget = LockedPlayer.PlayerTransform.position - crTransform.position;
					vectorToTarget.Normalize();
					// Atan2 measures from the +x axis, and subtracting 90 points the rotator's up
					// axis at the player; a target straight above gives 90-90 = 0 degrees.
					float angleToTarget = Mathf.Atan2( vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
					crTransform.rotation = Quaternion.Euler(0, 0, angleToTarget - 90);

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

				Vector3 vectorToTarget = LockedPlayer.PlayerTransform.position - crTransform.position;
				vectorToTarget.Normalize();
				float angleToTarget = Mathf.Atan2( vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
				crTransform.rotation = Quaternion.Euler(0, 0, angleToTarget - 90);
				// The gain is per second through Time.deltaTime: with ChargeBonus 1.01 and an
				// EnergyMovementCost of 10, the player gains 10.1 energy per second.
				LockedPlayer.CurrentEnergy += LockedPlayer.EnergyMovementCost * ChargeBonus * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Circle overlap on squared lengths: true only when the distance is strictly below radiusA +
	/// RadiusB, so with 1 and 10 a player at 10.9 counts and one at exactly 11 does not.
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
