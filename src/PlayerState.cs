/*
 * Player states from free roaming through orbit and gate; Dead is 0 and the default.
 */
using UnityEngine;

public enum PlayerState
{
	Dead,
	FreeRoam,
	EnterOrbit,
	LockToOrbit,
	LeaveOrbit,
	OnOrbit,
	OnGate,
}
