/*
 * A pooled pickup drifts on the XY plane, easing toward a target heading that a coroutine picks
 * again every ReactionTime seconds. FixedUpdate checks the GameController's players: a
 * free-roaming player within Radius captures it, and with evasion on, a player within EvadeRadius
 * makes it flee. Once captured, Update pulls it toward that player until they touch, then it
 * grants a regular bonus and despawns to the "Pickups" pool. OnSpawned and OnDespawned start and
 * stop the coroutine.
 */
using System.Collections;
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;

public class Pickup : MonoBehaviour {
    public float Radius = 1;
    public float EvadeRadius = 30;
    public float FreeRoamRadius = 80;
    public float MinFreeRoamRadius = 20;
    public bool EvasionEnabled;
    float PursueSpeed = 2;
    /// <summary>
    /// Translate applies this in local space, so the pickup moves along its own up axis, which
    /// rotationTo turns.
    /// </summary>
    public Vector3 velocity = new Vector3(0, 2, 0);
    public float TurningSpeed = 1;
    public float ReactionTime = 1;
    Transform cTransform;
    Transform pTransform;
    bool IsCaptured;
    bool IsNear;
    Quaternion rotationTo;

    void Awake() {
        cTransform = transform;
        IsCaptured = false;
        rotationTo = Quaternion.Euler(0, 0, Random.Range(1f, 360f));
    }
    void Start() { InitPickup(); }

    void Update() {
        if (IsCaptured) {
            float distanceMoved = PursueSpeed * Time.deltaTime;
            cTransform.position = Vector3.MoveTowards(cTransform.position, pTransform.position, distanceMoved);
            // With both radii at 0.4, pickup happens once the distance drops below 0.8.
            if (CheckCollision(0.4f, cTransform.position, 0.4f, pTransform.position)) PickedUp();
        }
        else {
            // Lerp by TurningSpeed times deltaTime eases toward the heading instead of snapping to
            // it.
            cTransform.localRotation = Quaternion.Lerp(cTransform.localRotation, rotationTo, TurningSpeed * Time.deltaTime); 
            cTransform.Translate(velocity * Time.deltaTime);
        }
    }
    void FixedUpdate() {
        if (!IsCaptured) {
            for (int i = 0; i < Singleton<GameController>.Instance.Players.Count; i++) {
                // Players are checked in list order, and the first one that captures or is near
                // ends the loop.
                if ((Singleton<GameController>.Instance.Players[i].PlayerState == PlayerState.FreeRoam) && CheckCollision(0.1f, cTransform.position, Radius, Singleton<GameController>.Instance.Players[i].PlayerTransform.position)) {
                    IsNear = false;
                    IsCaptured = true;
                    pTransform = Singleton<GameController>.Instance.Players[i].PlayerTransform;
                    // Adding the player's MaxSpeed lets it catch a moving player; with MaxSpeed 5
                    // it pursues at 7.
                    PursueSpeed = PursueSpeed + Singleton<GameController>.Instance.Players[i].MaxSpeed;
                    MasterAudio.PlaySound3DFollowTransformAndForget("PickupLock", cTransform);
                    break;
                }
                if (EvasionEnabled && CheckCollision(0.1f, cTransform.position, EvadeRadius, Singleton<GameController>.Instance.Players[i].PlayerTransform.position)) {
                    pTransform = Singleton<GameController>.Instance.Players[i].PlayerTransform;
                    IsNear = true;
                    break;
                }
                // IsNear stays true only when the loop breaks on a near player.
                IsNear = false;
            }
        }
    }
    void PickedUp() {
        IsCaptured = false;
        Singleton<GameController>.Instance.BonusUp(BonusType.Regular);
        PoolManager.Pools["Pickups"].Despawn(cTransform);
    }
    public bool CheckCollision(float radiusA, Vector3 OriginA, float RadiusB, Vector3 OriginB) {
        // Compares squared distance with the squared sum of radii to skip a square root; radii 0.1
        // and 1 overlap below distance 1.1, squared 1.21.
        return Mathf.Abs((OriginA - OriginB).sqrMagnitude) < Mathf.Abs((radiusA + RadiusB) * (radiusA + RadiusB));
    }

	void InitPickup()
	{
		IsCaptured = false;
        ReactionTime = Singleton<GlobalController>.Instance.SelectedLevel.RPickup.PReactionTime; 
	}
    public IEnumerator RandomRotation()
    {
        while (true) {
            yield return new WaitForSeconds(ReactionTime);
            Vector3 dir;
			// Atan2 measures from +x but the pickup moves along +y, hence the minus 90; inside
			// MinFreeRoamRadius it faces straight away from the origin.
			if (CheckCollision(0.1f, cTransform.position, MinFreeRoamRadius, Vector3.zero) && !IsNear) {
                dir = (cTransform.position - Vector3.zero);
                dir.Normalize();
                float rotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                rotationTo = Quaternion.Euler(0, 0, rotation - 90);
            }
            else if (CheckCollision(0.1f, cTransform.position, FreeRoamRadius, Vector3.zero) && !IsNear) {
                rotationTo = Quaternion.Euler(0, 0, Random.Range(1f, 360f));
            }
            else if (EvasionEnabled && IsNear){
                dir = (cTransform.position - pTransform.position);
                dir.Normalize();
                float rotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                rotationTo = Quaternion.Euler(0, 0, rotation - 90);
            }
            else {
                // Beyond FreeRoamRadius it turns back toward the origin.
                dir = (Vector3.zero - cTransform.position);
                dir.Normalize();
                float rotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                rotationTo = Quaternion.Euler(0, 0, rotation - 90);
            }
        }

    }
    void OnSpawned() {
        // Started by name so StopCoroutine with the same string can end it.
        StartCoroutine("RandomRotation");
    }
    void OnDespawned() {
        StopCoroutine("RandomRotation");
        // Back to the base speed, so the next capture adds MaxSpeed to 2 again.
        PursueSpeed = 2;
    }
}
