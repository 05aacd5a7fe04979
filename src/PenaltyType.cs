/*
 * Four penalty causes: asteroid and UFO collisions, mine explosions and laser impacts.
 */
using UnityEngine;

public enum PenaltyType
{
	AsteroidCollision,
	MineExplosion,
	UfoCollision,
	LaserImpact,
}
