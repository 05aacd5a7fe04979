/*
 * Tutorial steps with implicit values; State6_1 takes 7, so State7 is 8 and later steps follow.
 */
using UnityEngine;


public enum TutorialState
{
	Idle,
	State1,
	State2,
	State3,
	State4,
	State5,
	State6,
	State6_1,
	State7,
	State8,
	State9,
	State10,
	State11,
}
