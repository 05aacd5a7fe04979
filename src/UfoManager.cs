/*
 * Spawns ships from the "Ufos" pool on a timer and copies its tuning values into each one.
 * UfosWatcher waits CycleTime, then spawns while UfosOnScene is below MaxUfosOnScene and the game
 * is Playing or Intro. Each ship decrements the count when it explodes, so losses are refilled at
 * the next cycle.
 */
using System.Collections;
using PathologicalGames;
using UnityEngine;
using Gizmos = UnityEngine.Gizmos;

public class UfoManager : MonoBehaviour
{
    /// <summary>
    /// Shared count. This class raises it on spawn and Ufo lowers it on explosion.
    /// </summary>
    public int UfosOnScene;
    public float CycleTime = 10f;
    public float Speed = 10f;
    public float TurnSpeed = 0.5f;
    public float EvadeTurnSpeed = 5f;
    public float ActivationRadius = 10f;
    public float ConeAngle = 45f;
    public int MaxUfosOnScene = 3;
    public float TimeToReact = 1f;
    public float FireInterval = 0.5f;
    public float RandomFireDegree = 2f;
    public float FreeRoamRadiusMax = 70f;
    public float FreeRoamRadiusMin = 20f;
    public float UfoEnergy = 200f;
    public float LaserDamage = 5f;

    void Awake()
    {
        
    }

    void Start()
    {
        // Each call here or in InitUfoManager starts another independent watcher loop.
        StartCoroutine("UfosWatcher");
    }

    public void InitUfoManager()
    {
        StartCoroutine("UfosWatcher");
    }

    public IEnumerator UfosWatcher()
    {
        while (true)
        {
            yield return new WaitForSeconds(CycleTime);
            while (UfosOnScene < MaxUfosOnScene && (Singleton<GameController>.Instance.GameState == GameState.Playing
                || Singleton<GameController>.Instance.GameState == GameState.Intro))
            {
                // Scaling the unit sphere by the outer radius and flattening z gives a point in
                // the play plane within FreeRoamRadiusMax. A point inside the inner radius is
                // pushed out by EvadeCheck.
                Vector3 pos = Random.insideUnitSphere*FreeRoamRadiusMax;
                pos.z = 0f;
                Transform UfoT = PoolManager.Pools["Ufos"].Spawn("Ufo", pos, Quaternion.identity);
                var UfoP = UfoT.GetComponent<Ufo>();
                UfoP.UfoManager = this;
                UfoP.Speed = Speed;
                UfoP.TurningSpeed = TurnSpeed;
                UfoP.EvadeTurningSpeed = EvadeTurnSpeed;
                UfoP.TimeToReact = TimeToReact;
                UfoP.FireInterval = FireInterval;
                UfoP.RandomFireDegree = RandomFireDegree;
                UfoP.FreeRoamRadiusMax = FreeRoamRadiusMax;
                UfoP.FreeRoamRadiusMin = FreeRoamRadiusMin;
                UfoP.Energy = UfoEnergy;
                UfoP.LaserDamage = LaserDamage;
                // Fov.angle holds the full cone width. cAngle holds the half-angle that
                // IsPositionInFieldOfView tests against.
                UfoP.Fov.angle = (ConeAngle*2);
                UfoP.Fov.cAngle = (ConeAngle);
                // Must come last, because InitUfo reads Speed and this manager's ActivationRadius.
                UfoP.InitUfo();
                UfosOnScene += 1;
            }
        }
    }

    /// <summary>
    /// Draws the inner and outer roaming radii in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(Vector3.zero, FreeRoamRadiusMin);
        Gizmos.DrawWireSphere(Vector3.zero, FreeRoamRadiusMax);
    }
}
