/*
 * UFO behavior states; Dead is 0, so a default UfoState is Dead.
 */
using UnityEngine;


public enum UfoState
{
	Dead,
	FreeRoam,
	Chasing,
	Evading,
	Idle,
}
