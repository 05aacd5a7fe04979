using UnityEngine;
using PathologicalGames;

/// <summary>
/// Enemy asteroid (tag "EAsteroid") that lasers wear down. At zero energy it explodes like a
/// mine and hides itself; only a blue player laser scores it, as a mine.
/// </summary>
public class EAsteroid : MonoBehaviour
{
    public float Energy = 100f;

    public void LaserHit(LaserType LaserType, float damage)
    {
        Energy -= damage;
        Energy = Mathf.Clamp(Energy, 0f, 999f);

        if (Energy == 0f)
        {
            Explode();
            if (LaserType == LaserType.PlayerBlue)
                Singleton<GameController>.Instance.BonusUp(BonusType.Mine);
        }
    }

    void Explode()
    {
        PoolManager.Pools["Explosions"].Spawn("WFXM_Explosion Simple", transform.position, Quaternion.identity);
        MasterAudio.PlaySound3DFollowTransformAndForget("MineExplosion", null);
        gameObject.SetActive(false);
    }
}
