/*
 * Drives one pooled enemy ship. The ship roams a ring around the world origin, locks onto a nearby
 * player, then chases and fires at them. Lasers and collisions drain its energy until it explodes.
 * Update counts down the reaction and fire timers and moves the ship according to UfoState.
 * FixedUpdate first runs EvadeCheck, which switches to Evading when the ship leaves the ring
 * between FreeRoamRadiusMin and FreeRoamRadiusMax, and then scans for a player to lock. The ship
 * starts Dead and only acts after InitUfo, which UfoManager calls once it has copied its settings
 * into the public properties.
 */
using System;
using UnityEngine;

public class Ufo : MonoBehaviour
{
    /// <summary>
    /// Update moves the ship only in FreeRoam, Chasing or Evading. Dead also makes hits and
    /// collisions ignored.
    /// </summary>
    public UfoState UfoState;
    public GameObject UfoModel;

    /// <summary>
    /// Seconds left until the next shot. It is counted down and clamped at 0 in Update, and a shot
    /// needs it to be exactly 0.
    /// </summary>
    private float cFireInterval;
    public GameObject DetectionArea;
    public Transform LaserSlot;
    public FieldOfView Fov;

    private Transform cTransform;

    /// <summary>
    /// Only y is driven. Translate works in local space, so y is forward along the ship's up axis.
    /// </summary>
    public Vector3 velocity = Vector3.zero;

    /// <summary>
    /// Heading that localRotation is lerped toward every frame. It is set by RandomRotation or the
    /// chase and evade steering, and reset in UfoExplode.
    /// </summary>
    private Quaternion rotationTo;

    public float Energy = 200f;

    public float Speed { get; set; }
    /// <summary>
    /// Growth per second of velocity.y while roaming or chasing. For example, a collision that cuts
    /// speed from 10 to 9 is recovered in about 1/3 s.
    /// </summary>
    private float BoostingSpeedModifier = 3f;

    public float TurningSpeed { get; set; }
    public float EvadeTurningSpeed { get; set; }

    public float FireInterval { get; set; }

    public float FreeRoamRadiusMax { get; set; }
    public float FreeRoamRadiusMin { get; set; }

    /// <summary>
    /// Wait in seconds between random heading changes while roaming. UfoManager overwrites it on
    /// spawn.
    /// </summary>
    public float TimeToReact = 1f;
    public float ReactionTime { get; set; }

    public float ActivationRadius { get; set; }

    public float RandomFireDegree { get; set; }

    private PlayerController LockedPlayer;

    public float LaserDamage { get; set; }

    public UfoManager UfoManager { get; set; }

    private float cTimeToReact;

    /// <summary>
    /// True when the ship is inside the inner radius and must steer away from the origin. False
    /// when it is beyond the outer radius and must steer back toward it.
    /// </summary>
    private bool InnerEvade;

    /// <summary>
    /// State to return to after evading. Idle means nothing is saved.
    /// </summary>
    private UfoState LastState;

    void Awake()
    {
        cTransform = transform;
        // Starting Dead keeps the ship inert and immune to hits until InitUfo runs.
        UfoState = UfoState.Dead;
        LastState = UfoState.Idle;
    }

    void Update()
    {
        cTimeToReact -= Time.deltaTime;
        // Clamping at 0 is what makes the exact `== 0` checks in RandomRotation and FireLaser
        // reachable.
        cTimeToReact = Mathf.Clamp(cTimeToReact, 0, 999f);

        cFireInterval -= Time.deltaTime;
        cFireInterval = Mathf.Clamp(cFireInterval, 0, 999f);

        switch (UfoState)
        {
            case UfoState.FreeRoam:
                {
                    velocity.y += BoostingSpeedModifier * Time.deltaTime;
                    velocity.y = Mathf.Clamp(velocity.y, 2f, Speed);
                    // The lerp factor is TurningSpeed times the frame time. For example, 0.5 ×
                    // 0.016 closes 0.8% of the remaining angle per frame, which gives a slow,
                    // eased turn.
                    cTransform.localRotation = Quaternion.Lerp(cTransform.localRotation, rotationTo,
                        TurningSpeed * Time.deltaTime);
                    cTransform.Translate(velocity * Time.deltaTime);
                    // This sets rotationTo for the next frame's lerp, after this frame's move.
                    RandomRotation();
                    break;
                }
            case UfoState.Chasing:
                {
                    if (LockedPlayer != null)
                    {
                        velocity.y += BoostingSpeedModifier * Time.deltaTime;
                        velocity.y = Mathf.Clamp(velocity.y, 2f, Speed);
                        var vectorToTarget = LockedPlayer.PlayerTransform.position - cTransform.position;
                        vectorToTarget.Normalize();
                        // Atan2 gives the heading measured from +x. The −90 on the next lines is
                        // needed because the ship faces its local up. For example, a target
                        // straight above gives 90 − 90 = 0, so no turn. The ±30° jitter is
                        // re-rolled every frame, which makes the chase weave.
                        var angleTo = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x)*Mathf.Rad2Deg;
                        angleTo += UnityEngine.Random.Range(-30f, 30f);
                        rotationTo = Quaternion.Euler(0, 0, angleTo - 90);
                        cTransform.localRotation = Quaternion.Lerp(cTransform.localRotation, rotationTo,
                            TurningSpeed*Time.deltaTime);
                        cTransform.Translate(velocity*Time.deltaTime);
                        // A shot needs all four conditions: the FieldOfView reports visible, the
                        // timer is 0, the player is within ActivationRadius plus 1, and the player
                        // is inside the cone angle.
                        if (Fov.IsVisible && cFireInterval == 0 &&
                            CheckCollision(1f, cTransform.position, ActivationRadius,
                                LockedPlayer.PlayerTransform.position) &&
                            IsPositionInFieldOfView(LockedPlayer.PlayerTransform.position))
                        {
                            FireLaser(LockedPlayer.PlayerTransform);
                        }

                        if (LockedPlayer.PlayerState == PlayerState.Dead)
                        {
                            InitUfo();
                            UfoState = UfoState.FreeRoam;
                        }
                    }
                    else
                    {
                        // A lost target sends the ship back to roaming with detection re-enabled.
                        InitUfo();
                        UfoState = UfoState.FreeRoam;
                    }
                    break;
                }
            case UfoState.Evading:
                {
                    if (InnerEvade)
                    {
                        // Inner evade points the heading away from the origin, outer evade points
                        // it toward the origin. Speed is not boosted here, and the turn uses the
                        // faster EvadeTurningSpeed.
                        var vectorToTarget = cTransform.position - Vector3.zero;
                        vectorToTarget.Normalize();
                        var angleTo = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x);
                        rotationTo = Quaternion.Euler(0, 0, (angleTo * Mathf.Rad2Deg) - 90);
                    }
                    else
                    {
                        var vectorToTarget = Vector3.zero - cTransform.position;
                        vectorToTarget.Normalize();
                        var angleTo = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x);
                        rotationTo = Quaternion.Euler(0, 0, (angleTo * Mathf.Rad2Deg) - 90);
                    }
                    cTransform.localRotation = Quaternion.Lerp(cTransform.localRotation, rotationTo,
                        EvadeTurningSpeed * Time.deltaTime);
                    cTransform.Translate(velocity * Time.deltaTime);
                    break;
                }
        }

        // Runs after the state step. A locked player who reaches a gate or dies is dropped, and
        // InitUfo resets the ship to FreeRoam with its detection area back on.
        if (LockedPlayer != null && LockedPlayer.PlayerState == PlayerState.OnGate)
        {
            LockedPlayer = null;
            InitUfo();
        }
        else if (LockedPlayer != null && LockedPlayer.PlayerState == PlayerState.Dead)
        {
            LockedPlayer = null;
            InitUfo();
        }
    }

    /// <summary>
    /// Being inside the inner circle triggers evasion even while chasing. Being beyond the outer
    /// circle only does when not chasing, so a chase can pull the ship past the ring. LastState is
    /// saved only when it is Idle, so a direct switch from inner to outer evasion keeps the
    /// original state. Back inside the ring, that state is restored and the slot cleared.
    /// </summary>
    private void EvadeCheck()
    {
        // The 0.1 pads the inner radius. With a minimum of 20, evasion starts when the distance
        // from the origin is below 20.1.
        if (CheckCollision(0.1f, cTransform.position, FreeRoamRadiusMin, Vector3.zero))
        {
            InnerEvade = true;
            if (LastState == UfoState.Idle)
            {
                LastState = UfoState;
            }
            UfoState = UfoState.Evading;
        }
        else if (UfoState != UfoState.Chasing && !CheckCollision(0.1f, cTransform.position, FreeRoamRadiusMax, Vector3.zero))
        {
            InnerEvade = false;
            if (LastState == UfoState.Idle)
            {
                LastState = UfoState;
            }
            UfoState = UfoState.Evading;
        }
        else if (LastState != UfoState.Idle)
        {
            UfoState = LastState;
            LastState = UfoState.Idle;
        }
    }

    /// <summary>
    /// Inside the outer radius, a new random heading is picked each time cTimeToReact reaches 0.
    /// Outside it, the ship steers toward the origin every frame.
    /// </summary>
    private void RandomRotation()
    {
        if (CheckCollision(0.1f, cTransform.position, FreeRoamRadiusMax, Vector3.zero))
        {
            if (cTimeToReact == 0)
            {
                rotationTo = Quaternion.Euler(0, 0, UnityEngine.Random.Range(1f, 360f));
                cTimeToReact = TimeToReact;
            }
        }
        else
        {
            var vectorToTarget = Vector3.zero - cTransform.position;
            vectorToTarget.Normalize();
            var angleTo = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x);
            rotationTo = Quaternion.Euler(0, 0, (angleTo * Mathf.Rad2Deg) - 90);
        }
    }

    void FixedUpdate()
    {
        EvadeCheck();
        switch (UfoState)
        {
            case UfoState.FreeRoam:
                {
                    // The first living player in range and not on a gate, in list order, gets
                    // locked, so list order sets the priority.
                    for (var i = 0; i < Singleton<GameController>.Instance.Players.Count; i++)
                    {
                        if (Singleton<GameController>.Instance.Players[i].PlayerState != PlayerState.Dead &&
                            Singleton<GameController>.Instance.Players[i].PlayerState != PlayerState.OnGate &&
                            CheckCollision(1f, cTransform.position, ActivationRadius, Singleton<GameController>.Instance.Players[i].PlayerTransform.position))
                        {
                            LockToPlayer(Singleton<GameController>.Instance.Players[i]);
                            break;
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Turns off the detection area and turns on the field of view. Chasing then takes over
    /// movement in Update.
    /// </summary>
    private void LockToPlayer(PlayerController player)
    {
        LockedPlayer = player;
        MasterAudio.PlaySound3DFollowTransformAndForget("MineLock", cTransform);
        DetectionArea.SetActive(false);
        Fov.SetActive(true);
        UfoState = UfoState.Chasing;
    }

    private void FireLaser(Transform go)
    {
        if (cFireInterval == 0)
        {
            // Resetting the timer before spawning spaces shots by FireInterval seconds.
            cFireInterval = FireInterval;

            var vectorToTarget = go.position - LaserSlot.position;
            vectorToTarget.Normalize();
            var angleTo = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
            // The spread only adds to the angle. For example, RandomFireDegree 2 rotates each shot
            // by 0 to 2 degrees counterclockwise.
            angleTo += UnityEngine.Random.Range(0, RandomFireDegree);
            LaserSlot.rotation = Quaternion.Euler(0, 0, angleTo - 90);
            var laser =
                (Transform)
                    PathologicalGames.PoolManager.Pools["Projectiles"].Spawn("LaserProjectileAlien", LaserSlot.position,
                        LaserSlot.rotation);
            // The pooled projectile gets this ship's damage on every spawn.
            laser.GetComponent<LaserProjectile>().LaserDamage = LaserDamage;
            MasterAudio.PlaySound3DAndForget("LaserAlien", cTransform, false);
        }
    }

    /// <summary>
    /// A hit from any laser type while roaming locks the ship onto the shooter before damage is
    /// applied.
    /// </summary>
    public void LaserHit(LaserType LaserType, float damage, PlayerController player)
    {
        if (UfoState == UfoState.FreeRoam)
        {
            LockToPlayer(player);
        }
        if (UfoState != UfoState.Dead)
        {
            // Only blue player lasers drain energy. Other types still trigger the lock above.
            switch (LaserType)
            {
                case LaserType.PlayerBlue:
                    Energy -= damage ;
                    Energy = Mathf.Clamp(Energy, 0f, 9999f);
                    // A kill by a blue laser gives the game's bonus and drops a pickup. Deaths
                    // from collisions pass false instead.
                    if (Energy == 0)
                    {
                        Singleton<GameController>.Instance.BonusUp(BonusType.Ufo);
                        UfoExplode(true);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Each tagged branch turns the ship to face away from the collider with a 45° offset rather
    /// than the 90° used when steering, cuts speed by 10%, and subtracts a penalty from the shared
    /// config. Sun only turns the ship, and Mine only hurts when activated.
    /// </summary>
    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player")
        {
            if (UfoState != UfoState.Dead)
            {
                var vectorToTarget = cTransform.position - coll.transform.position;
                vectorToTarget.Normalize();
                var angleTo = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
                cTransform.localRotation = Quaternion.Euler(0, 0, angleTo - 45f);
                // A 10% cut, for example 10 to 9. Update's boost regains it while roaming or
                // chasing.
                velocity.y -= velocity.y*0.1f;
                Energy -= Singleton<GameController>.Instance.PenaltyConfig.UfoCollisionEnergyPenalty;
            }
        }
        else if (coll.tag == "Asteroid")
        {
            if (UfoState != UfoState.Dead)
            {
                var vectorToTarget = cTransform.position - coll.transform.position;
                vectorToTarget.Normalize();
                var angleTo = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
                cTransform.localRotation = Quaternion.Euler(0, 0, angleTo - 45f);
                velocity.y -= velocity.y*0.1f;
                coll.gameObject.GetComponent<AsteroidSpinning>().RotationVector = UnityEngine.Random.onUnitSphere;
                coll.gameObject.GetComponent<AsteroidSpinning>().RotationSpeed += 10;
                Energy -= Singleton<GameController>.Instance.PenaltyConfig.AsteroidCollisionEnergyPenalty;
            }
        }
        else if (coll.tag == "EAsteroid")
        {
            if (UfoState != UfoState.Dead)
            {
                var vectorToTarget = cTransform.position - coll.transform.position;
                vectorToTarget.Normalize();
                var angleTo = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
                cTransform.localRotation = Quaternion.Euler(0, 0, angleTo - 45f);
                velocity.y -= velocity.y*0.1f;
                Energy -= Singleton<GameController>.Instance.PenaltyConfig.MineCollisionEnergyPenalty;
            }
        }
        else if (coll.tag == "Mine")
        {
            if (UfoState != UfoState.Dead && coll.gameObject.GetComponent<Mine>().IsActivated)
            {
                var vectorToTarget = cTransform.position - coll.transform.position;
                vectorToTarget.Normalize();
                var angleTo = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
                cTransform.localRotation = Quaternion.Euler(0, 0, angleTo - 45f);
                velocity.y -= velocity.y*0.1f;
                Energy -= Singleton<GameController>.Instance.PenaltyConfig.MineCollisionEnergyPenalty;
            }
        }
        else if (coll.tag == "Turret" || coll.tag == "LaserTurret" || coll.tag == "EnergyDepot" || coll.tag=="Crystal")
        {
            if (UfoState != UfoState.Dead)
            {
                var vectorToTarget = cTransform.position - coll.transform.position;
                vectorToTarget.Normalize();
                var angleTo = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
                cTransform.localRotation = Quaternion.Euler(0, 0, angleTo - 45f);
                velocity.y -= velocity.y*0.1f;
                Energy -= Singleton<GameController>.Instance.PenaltyConfig.AsteroidCollisionEnergyPenalty;
            }
        }
        else if (coll.tag == "Sun")
        {
            if (UfoState != UfoState.Dead)
            {
                var vectorToTarget = cTransform.position - coll.transform.position;
                vectorToTarget.Normalize();
                var angleTo = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
                cTransform.localRotation = Quaternion.Euler(0, 0, angleTo - 90);
            }
        }
        // Runs after every trigger, tagged or not, so energy lowered by any branch above ends in a
        // drop-free explosion at 0.
        Energy = Mathf.Clamp(Energy, 0f, 9999f);
        if (Energy == 0)
        {
            UfoExplode(false);
        }
    }

    /// <summary>
    /// The Dead guard keeps a second call from despawning again or decrementing UfosOnScene twice.
    /// That decrement is what lets UfoManager spawn a replacement.
    /// </summary>
    private void UfoExplode(bool WithDrop)
    {
        if (UfoState != UfoState.Dead)
        {
            UfoState = UfoState.Dead;
            UfoModel.SetActive(false);
            rotationTo = Quaternion.identity;
            var go = PathologicalGames.PoolManager.Pools["Explosions"].Spawn("UfoExplosion", cTransform.position, Quaternion.identity);
            MasterAudio.PlaySound3DFollowTransformAndForget("MineExplosion", null);
            PathologicalGames.PoolManager.Pools["Ufos"].Despawn(cTransform);
            UfoManager.UfosOnScene--;
            MasterAudio.StopAllSoundsOfTransform(cTransform);
            if (WithDrop)
            {
                PathologicalGames.PoolManager.Pools["Pickups"].Spawn("EnergyPickup", cTransform.position, Quaternion.identity);
            }
        }
    }

    /// <summary>
    /// Overlap test for two circles, comparing squared distance with the squared sum of radii to
    /// avoid a square root. For example, radii 1 and 10 at distance 10.5 give 110.25 &lt; 121, so
    /// true.
    /// </summary>
    public bool CheckCollision(float radiusA, Vector3 OriginA, float RadiusB, Vector3 OriginB)
    {
        return ((Mathf.Abs((OriginA - OriginB).sqrMagnitude) < (Mathf.Abs((radiusA + RadiusB)*(radiusA + RadiusB)))));
    }

    /// <summary>
    /// Needs UfoManager to be set. The detection area is scaled to 2 × radius + 4, so radius 10
    /// gives 24. Speed starts at full.
    /// </summary>
    public void InitUfo()
    {
        ActivationRadius = UfoManager.ActivationRadius;
        var go = ActivationRadius*2 + 4;
        DetectionArea.transform.localScale = new Vector3(go, go, go);
        UfoModel.SetActive(true);
        DetectionArea.SetActive(true);
        Fov.SetActive(false);
        velocity.y = Speed;
        UfoState = UfoState.FreeRoam;
        MasterAudio.PlaySound3DFollowTransformAndForget("Ufo", cTransform);
    }

    void MakeExplotion(Collider coll, float angle)
    {
        // The int overload of Random.Range excludes the maximum, so rnd is 1, 2 or 3 and each case
        // is reachable. Each explosion is parented to the collider so it moves with it.
        var rnd = UnityEngine.Random.Range(1, 4);
        switch (rnd)
        {
            case 1:
                PathologicalGames.PoolManager.Pools["Explosions"].Spawn("WFXM_Explosion", coll.ClosestPointOnBounds(cTransform.position), Quaternion.Euler(0,0,-angle - 90)).SetParent(coll.transform);
                break;
            case 2:
                PathologicalGames.PoolManager.Pools["Explosions"].Spawn("WFXM_Explosion Simple", coll.ClosestPointOnBounds(cTransform.position), Quaternion.Euler(0, 0, -angle - 90)).SetParent(coll.transform);
                break;
            case 3:
                PathologicalGames.PoolManager.Pools["Explosions"].Spawn("WFXM_Explosion Small", coll.ClosestPointOnBounds(cTransform.position), Quaternion.Euler(0, 0, -angle - 90)).SetParent(coll.transform);
                break;
        }
        MasterAudio.PlaySound3DAndForget("Impacts", cTransform, false);
    }

    /// <summary>
    /// Compares the angle between the ship's up axis and the target with Fov.cAngle, the half-angle
    /// of the cone. For example, ConeAngle 45 accepts targets within 45° either side, a 90° cone.
    /// </summary>
    private bool IsPositionInFieldOfView(Vector3 targetPos)
    {
        Vector3 dirToTarget = targetPos - cTransform.position;
        Vector3 myForward = cTransform.up;
        float angle = Vector3.Angle(dirToTarget, myForward);
        return ((angle <= Fov.cAngle));
    }
}
