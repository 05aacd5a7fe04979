/*
 * Drives a ship's UI model: SetActive shows or hides it, DisolveShip plays a dissolve effect, and
 * FireWeapon spawns pooled laser projectiles from the weapon slots. DisolveShip swaps every mesh
 * to its dissolve material and turns engine emission off. SetActive(true) reverses both, so a ship
 * dissolved earlier looks whole when shown again.
 */
using PathologicalGames;
using System;
using UnityEngine;

[System.Serializable]
public class ShipUIModel
{
    public GameObject ModelRoot;
    public ParticleSystem[] EngineLights;
    public ShipUiMats[] ShipUiMats;
    public Transform[] WeaponSlots;
    public ShipWeaponType ShipWeaponType;

    /// <summary>
    /// Deactivating only hides the root; materials and emission are restored only on activation.
    /// </summary>
    public void SetActive(bool active)
    {
        ModelRoot.SetActive(active);
        if (active)
        {
            foreach (ShipUiMats InnerShipUiMats in ShipUiMats)
            {
                InnerShipUiMats.ShipMesh.material = InnerShipUiMats.NormalMaterial;
                // Resetting the parameter to 0 clears any progress left by an earlier DisolveShip
                // tween.
                InnerShipUiMats.DisolveMaterial.SetFloat("_DisintegrateAmount", 0);
            }

            foreach(ParticleSystem InnerEngineLight in EngineLights)
                InnerEngineLight.enableEmission = true;
        }
    }

    public void DisolveShip(GameObject gameObject)
    {
        foreach (ParticleSystem InnerEngineLight in EngineLights)
            InnerEngineLight.enableEmission = false;

        foreach (ShipUiMats InnerShipUiMats in ShipUiMats)
        {
            InnerShipUiMats.ShipMesh.material = InnerShipUiMats.DisolveMaterial;
        }
        // Tweens _DisintegrateAmount from 0 to 1 linearly over 0.5 seconds on the dissolve
        // materials, with the tween tied to the passed gameObject; the model root stays active
        // throughout.
        LeanTween.value(gameObject, (alpha) =>
        {
            foreach (ShipUiMats InnerShipUiMats in ShipUiMats)
                InnerShipUiMats.DisolveMaterial.SetFloat("_DisintegrateAmount", alpha);
        }, 0f, 1f, 0.5f).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
        });;

    }

    /// <summary>
    /// Each slot spawns one pooled projectile with the current LaserPower as its damage. Any weapon
    /// type other than BlueLaser fires nothing.
    /// </summary>
    public void FireWeapon(PlayerController player)
    {
        for (int i = 0; i < WeaponSlots.Length; i++)
        {
            float damage;

            switch (ShipWeaponType)
            {
                case ShipWeaponType.BlueLaser:
                    damage = (float)Singleton<GameController>.Instance.LaserPower;
                    Transform t = PoolManager.Pools["Projectiles"].Spawn("LaserProjectile", WeaponSlots[i].position, WeaponSlots[i].rotation);
                    t.GetComponent<LaserProjectile>().LaserDamage = damage;
                    t.GetComponent<LaserProjectile>().WhoFired = player;

                    // Only slot 0 plays the sound, so a volley from several slots is heard once.
                    if (i == 0)
                        MasterAudio.PlaySound3DAndForget("HumanLaser", t);
                    break;
            }
        }

    }

}

/// <summary>
/// Pairs one mesh with the normal and dissolve materials that are swapped onto it.
/// </summary>
[System.Serializable]
public class ShipUiMats
{
    public MeshRenderer ShipMesh;
    public Material NormalMaterial;
    public Material DisolveMaterial;
}
