/*
 * Asteroid lifecycle states with implicit values; Idle is 0 and so the default.
 */
using UnityEngine;

public enum AsteroidState
{
	Idle,
	Moving,
	Destroyed,
}
