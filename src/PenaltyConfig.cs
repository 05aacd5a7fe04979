/*
 * Serializable collision penalties for asteroids, mines and UFOs, with defaults editable in the
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class PenaltyConfig
{
    public int AsteroidCollisionPenalty = 100;
    public int MineCollisionPenalty = 100;
    public int AsteroidCollisionEnergyPenalty = 10;
    public int MineCollisionEnergyPenalty = 50;
    public int UfoCollisionEnergyPenalty = 10;
}
