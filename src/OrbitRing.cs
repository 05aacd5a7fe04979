/*
 * Serializable pair of ring settings: planet orbit and player orbit.
 */
using UnityEngine;

[System.Serializable]
public class OrbitRing
{
    public Ring PlanetOrbitRing;
    public Ring PlayerOrbitRing;
}
