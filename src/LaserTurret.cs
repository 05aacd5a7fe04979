/*
 * Runs a turret that scans for living players inside FireRadius and its view cone, locks onto one,
 * aims at a predicted intercept point and fires pooled laser shots on a cooldown. The state goes
 * from Idle to Locked on a scan hit. It drops back to Idle when the target dies or leaves range,
 * the cone or visibility. It becomes Destroyed when a PlayerBlue laser drains its energy. While
 * Destroyed the visuals are hidden and TimeToSpawn counts down until ResetTurret restores the
 * turret; LaserTurretT objects pass hits in through LaserHit.
 */
using UnityEngine;
using Lightning;
using PathologicalGames;

public class LaserTurret : MonoBehaviour
{    
    // Outside 
    /// <summary>
    /// Turret energy
    /// </summary>
    public float TurretEnergy = 500f;    
    /// <summary>
    /// Turret visual go
    /// </summary>
    public GameObject TurretVisual;
    /// <summary>
    /// Laser slot
    /// </summary>
    public Transform LaserSlot;
    /// <summary>
    /// FIRE INTERVAL BETWEEN SHOOTS IN SECONDS
    /// </summary>
    public float FireInterval = 0.3f;
    /// <summary>
    /// HOW CLOSE DOES A PLAYER SHIP HAS TO BE TO BE AILE
    /// </summary>
    public float FireRadius = 10f;
    /// <summary>
    /// LASER DAMAGE
    /// </summary>
    public float LaserDamage = 8f;
    /// <summary>
    /// Turret pivot
    /// </summary>
    public Transform TurretPivot;
    /// <summary>
    /// Time to spawn
    /// </summary>
    public float TimeToSpawn = 5.0f;
    /// <summary>
    /// Reduced one
    /// </summary>
    private float cFireInterval;    
    /// <summary>
    /// Countdowns and current energy taken from the public settings, which stay unchanged so
    /// ResetTurret can copy them back.
    /// </summary>
    private float cTimeToSpawn;
    private float cScanInterval;
    private float cTurretEnergy;
    public float ScanInterval = 0.3f;
    private Transform cTransform;
    private bool IsExploded = false;
    public LaserTurretState LaserTurretState {get;set;}
    private Quaternion rotationTo;
    private PlayerController LockedPlayer;
    public FieldOfView Fov;
    void Awake() 
    {
        LaserTurretState = LaserTurretState.Idle;
        cTransform = transform;
        cTimeToSpawn = TimeToSpawn;
        cTurretEnergy = TurretEnergy;
        // Starting the scan timer at 0 makes the first visible frame scan at once; cFireInterval
        // also starts at 0, so a fresh lock fires immediately.
        cScanInterval = 0.0f;
    }

    void Update () 
    {
        if(Fov.IsVisible)
        {
            // The clamp stops the timer at exactly 0, so the equality below holds once per
            // ScanInterval (0.3 s by default) instead of every frame.
            cScanInterval -= Time.deltaTime;
            cScanInterval = Mathf.Clamp(cScanInterval, 0, 999);
            
            if(cScanInterval == 0)
            {
                cScanInterval = ScanInterval;
                if(LockedPlayer == null)
                {
                    for(int i = 0 ; i < Singleton<GameController>.Instance.Players.Count ; i++)
                    {
                        if(Singleton<GameController>.Instance.Players[i].PlayerState != PlayerState.Dead)
                        {
                            if(CheckCollision(0.1f, cTransform.position, FireRadius, Singleton<GameController>.Instance.Players[i].PlayerTransform.position))
                            {
                                if(IsPositionInFieldOfView(Singleton<GameController>.Instance.Players[i].PlayerTransform.position))
                                {
                                    LockedPlayer = Singleton<GameController>.Instance.Players[i];
                                    LaserTurretState = LaserTurretState.Locked;       
                                    break;                            
                                }
                            }
                        }
                    }
                }
                else 
                {
                    // A lock is kept only while the player stays in the cone, alive and within
                    // FireRadius; any failure goes back to Idle, and the next scan may pick a new
                    // target.
                    if(IsPositionInFieldOfView(LockedPlayer.PlayerTransform.position))
                    {
                        if(LockedPlayer.PlayerState == PlayerState.Dead || !CheckCollision(0.1f, cTransform.position, FireRadius, LockedPlayer.PlayerTransform.position))
                        {
                            LockedPlayer = null;
                            LaserTurretState = LaserTurretState.Idle;
                        }
                    } 
                    else 
                    {
                        LockedPlayer = null;
                        LaserTurretState = LaserTurretState.Idle;
                    }
                }
            }    
        }
        else 
        {
            // Losing visibility drops any lock, but a Destroyed turret keeps its state so its
            // respawn countdown goes on.
            if(LaserTurretState != LaserTurretState.Destroyed) 
            {
                LockedPlayer = null;
                LaserTurretState = LaserTurretState.Idle;    
            }
        }
        cFireInterval -= Time.deltaTime;
        cFireInterval = Mathf.Clamp(cFireInterval, 0, 999);

        switch(LaserTurretState)
        {
            case LaserTurretState.Idle:
                break;
            case LaserTurretState.Locked:
                {
                    // Aims at where a shot of speed 100 from a stationary turret would meet the
                    // player moving at PVelocity.
                    Vector3 intercept = FirstOrderIntercept(cTransform.position, Vector3.zero, 100f, LockedPlayer.PlayerTransform.position, LockedPlayer.PVelocity);
                    Vector3 vectorToTarget = intercept - LaserSlot.position;
                    vectorToTarget.Normalize();
                    float angleToTarget = Mathf.Atan2( vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
                    TurretPivot.rotation = Quaternion.Euler(0, 0, angleToTarget - 90);
                    FireLaser();
                    break;
                }
            case LaserTurretState.Destroyed:
                cTimeToSpawn -= Time.deltaTime;
                cTimeToSpawn = Mathf.Clamp(cTimeToSpawn, 0, 999);
                // Respawns TimeToSpawn seconds after the explosion (5 by default), or at once if
                // the RealPlayer is dead.
                if(cTimeToSpawn == 0 || Singleton<GameController>.Instance.RealPlayer.PlayerState == PlayerState.Dead) {
                    ResetTurret();
                }
                break;
        }
    }

    /// <summary>
    /// Brings the turret back to Idle with full energy, visible parts and view cone, and rearms the
    /// respawn countdown.
    /// </summary>
    void ResetTurret()
    {
        cTurretEnergy = TurretEnergy;
        TurretVisual.SetActive(true);
        Fov.SetActive(true);
        LaserTurretState = LaserTurretState.Idle;
        cTimeToSpawn = TimeToSpawn;
    }

    void FireLaser ()
    {
        // With FireInterval 0.3 this allows at most about 3.3 shots per second while locked.
        if (cFireInterval == 0)
        {
            cFireInterval = FireInterval;
            var projectile = PoolManager.Pools["Projectiles"].Spawn("LaserProjectileAlien", LaserSlot.position, LaserSlot.rotation);            
            projectile.GetComponent<LaserProjectile>().LaserDamage = LaserDamage;
            MasterAudio.PlaySound3DAndForget("LaserAlien", cTransform);
        }
    }

    public void LaserHit(LaserType LaserType, float damage)
    {
        if(LaserTurretState != LaserTurretState.Destroyed)
        {
            // The clamp makes the zero check exact: with TurretEnergy 500 and 8 damage per hit, 62
            // hits leave 4 and the 63rd empties it. Energy above 999 would be cut to 999 on the
            // first hit.
            cTurretEnergy -= damage;
            cTurretEnergy = Mathf.Clamp(cTurretEnergy, 0, 999);
            if (cTurretEnergy == 0)
            {
                LockedPlayer = null;
                LaserTurretState = LaserTurretState.Idle;
                // Only player lasers make the turret explode and award the bonus; other laser
                // types drain energy to zero and clear the lock while the turret stays idle but
                // alive.
                switch (LaserType)
                {
                    case LaserType.PlayerBlue:
                        TurretExplode();
                        Singleton<GameController>.Instance.BonusUp(BonusType.Ufo);
                        break;
                }
            }
        }
    }

    void TurretExplode()
    {
        PoolManager.Pools["Explosions"].Spawn("UfoExplosion", cTransform.position, Quaternion.identity);
        MasterAudio.PlaySound3DFollowTransformAndForget("MineExplosion", null);
        // Setting Destroyed makes LaserHit ignore further hits and sends Update into the respawn
        // countdown.
        TurretVisual.SetActive(false);
        Fov.SetActive(false);
        LaserTurretState = LaserTurretState.Destroyed;
        LockedPlayer = null;
        // Each Random.value is a fresh draw: 5% give a warp energy pickup, otherwise a second draw
        // gives an energy pickup 10% of the time (about 9.5% overall), and 85.5% drop nothing.
        if(Random.value > 0.95) 
        {
            PoolManager.Pools["Pickups"].Spawn("WarpEnergyPickup", cTransform.position, Quaternion.identity);
        } 
        else if(Random.value > 0.9) 
        {
            PoolManager.Pools["Pickups"].Spawn("EnergyPickup", cTransform.position, Quaternion.identity);
        } 
    }

    /// <summary>
    /// With radiusA 0.1 and FireRadius 10, a player counts when strictly closer than 10.1 units.
    /// </summary>
    public bool CheckCollision(float radiusA, Vector3 OriginA, float RadiusB, Vector3 OriginB)
    {   
        
        Vector3 vDist = OriginA - OriginB;
        float sqrLen  = vDist.sqrMagnitude;

        if (Mathf.Abs(sqrLen) < Mathf.Abs((float)((radiusA + RadiusB) * (radiusA + RadiusB)))) return true;

        return false;        
    }

    public static Vector3 FirstOrderIntercept(
     Vector3 shooterPosition,
     Vector3 shooterVelocity,
     float shotSpeed,
     Vector3 targetPosition,
     Vector3 targetVelocity
     ){
     Vector3 targetRelativePosition = targetPosition - shooterPosition;
     Vector3 targetRelativeVelocity = targetVelocity - shooterVelocity;
     float t = FirstOrderInterceptTime(
                 shotSpeed,
                 targetRelativePosition,
                 targetRelativeVelocity
               );
     // Moves the target along its relative velocity for the intercept time; with shooterVelocity
     // zero, as Update passes it, that equals the target's own velocity.
     return targetPosition + t*(targetRelativeVelocity);
    }

    public static float FirstOrderInterceptTime(
   float shotSpeed,
   Vector3 targetRelativePosition,
   Vector3 targetRelativeVelocity
   ){

   // Solves |P + V*t| = s*t for the earliest t of at least 0, as a*t^2 + b*t + c = 0 with a = V.V
   // - s^2, b = 2V.P and c = P.P. A barely moving target returns 0, which aims at its current
   // position.
   float velocitySquared = targetRelativeVelocity.sqrMagnitude;

   if(velocitySquared < 0.001f)
       return 0f;

   float a = velocitySquared - shotSpeed*shotSpeed;

   //handle similar velocities
   if (Mathf.Abs(a) < 0.001f){
       float t = -targetRelativePosition.sqrMagnitude/
         (
         2f*Vector3.Dot
         (
           targetRelativeVelocity,
           targetRelativePosition
         )
       );
       return Mathf.Max(t, 0f); //don't shoot back in time
   }

   float b = 2f*Vector3.Dot(targetRelativeVelocity, targetRelativePosition);
   float c = targetRelativePosition.sqrMagnitude;
   float determinant = b*b - 4f*a*c;

   // Example with shotSpeed 100, P = (30,0,0) and V = (0,10,0): a = -9900, b = 0, c = 900,
   // determinant 35,640,000, t1 about -0.30 and t2 about 0.30, so t is 0.30 and the aim point lies
   // 3 units ahead along V.
   if (determinant > 0f){ //determinant > 0; two intercept paths (most common)
       float t1 = (-b + Mathf.Sqrt(determinant))/(2f*a);
       float t2 = (-b - Mathf.Sqrt(determinant))/(2f*a);
       if (t1 > 0f){
           if (t2 > 0f)
               return Mathf.Min(t1, t2); //both are positive
           else
               return t1; //only t1 is positive
       }else
           return Mathf.Max(t2, 0f); //don't shoot back in time
   } else if(determinant < 0f) //determinant < 0; no intercept path
       return 0f;
   else //determinant = 0; one intercept path, pretty much never happens
        return Mathf.Max(-b/(2f*a), 0f); //don't shoot back in time
   }

    /// <summary>
    /// Vector3.Angle returns 0 to 180 degrees from the turret's up axis, so Fov.cAngle acts as a
    /// half-angle: with 45, targets up to 45 degrees to either side pass.
    /// </summary>
    bool IsPositionInFieldOfView(Vector3 targetPos)
    {
        Vector3 dirToTarget = targetPos - cTransform.position;
        Vector3 aim = cTransform.up;
        float angle = Vector3.Angle(dirToTarget, aim);

        if(angle <= Fov.cAngle) return true;

        return false;
    }
}
