/*
 * Mission kinds regular, survival and in-time; Regular is 0 and the default.
 */
using UnityEngine;

public enum MissionType
{
	Regular,
	Survival,
	InTime,
}
