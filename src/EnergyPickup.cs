/*
 * Pooled energy pickup that counts down a lifetime and goes back to the "Pickups" pool when the
 * count reaches zero. If a free-roaming player touches it first, it grants an energy bonus and
 * glides to the main camera for one second before despawning. The pool's spawn and despawn
 * callbacks keep the scene pickup count and the picked-up flag in step.
 */
using UnityEngine;
using PathologicalGames;

public class EnergyPickup : MonoBehaviour
{
    Transform cTransform;
    bool pickedUp = false;

    public float EnergyPickupTTL { get; set; }

    void Awake()
    {
        cTransform = transform;
        EnergyPickupTTL = 10f;
    }

	// Update is called once per frame
	void Update () 
    {
        EnergyPickupTTL -= Time.deltaTime;
        // Clamping makes the countdown land exactly on 0, so the equality test can fire. Update,
        // and with it the countdown, runs only while the pickup is visible.
        EnergyPickupTTL = Mathf.Clamp(EnergyPickupTTL, 0f, 9999f);

        if (EnergyPickupTTL == 0f && !pickedUp)
        {
            PoolManager.Pools["Pickups"].Despawn(cTransform);
        }
	}

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player" && !pickedUp && coll.gameObject.GetComponent<PlayerController>().PlayerState == PlayerState.FreeRoam)
        {
            // Set before the tween so that neither a second touch nor the timeout acts on the
            // pickup mid-flight.
            pickedUp = true;

            GameController.Instance.BonusUp(BonusType.Energy);
            GameController.Instance.EarnedEnergyPickups++;

            LeanTween.move(gameObject, Camera.main.transform.position, 1).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                cTransform.position = Vector3.zero;
                PoolManager.Pools["Pickups"].Despawn(cTransform);                
            });
        }
    }

    void OnSpawned()
    {
        GameController.Instance.EnergyPickupsOnScene++;
        EnergyPickupTTL = GlobalController.Instance.SelectedLevel.EPickup.PTTL;

        // The radii sum to 17, so a spawn near the world origin is despawned at once. For example,
        // (10,10,0) has a squared distance of 200, which is below 289.
        if (CheckCollision(2, cTransform.position, 15, Vector3.zero))
        {
            pickedUp = true;
            PoolManager.Pools["Pickups"].Despawn(cTransform);
        }
    }

    void OnDespawned()
    {
        GameController.Instance.EnergyPickupsOnScene--;

        pickedUp = false;
    }

    void OnBecameVisible()
    {
        enabled= true;
    }

    void OnBecameInvisible()
    {
        enabled = false;
    }

    public bool CheckCollision(float radiusA, Vector3 OriginA, float RadiusB, Vector3 OriginB)// Return true if it is colliding
    {
        return Mathf.Abs((OriginA - OriginB).sqrMagnitude) < Mathf.Abs((radiusA + RadiusB) * (radiusA + RadiusB));
    }
}
