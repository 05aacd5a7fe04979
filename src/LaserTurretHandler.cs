/*
 * Turret states idle, locked and destroyed, plus two laser kinds, blue and red.
 */
using UnityEngine;


public enum LaserTurretState
{
	Idle,
	Locked,
	Destroyed,
}

public enum LaserType
{
	PlayerBlue,
	UfoRed,
}
