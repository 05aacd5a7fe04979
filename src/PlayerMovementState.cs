/*
 * Player steering states: forward, left or right, with MoveForward as default 0.
 */
using UnityEngine;


public enum PlayerMovementState
{
	MoveForward,
	MoveLeft,
	MoveRight,
}
