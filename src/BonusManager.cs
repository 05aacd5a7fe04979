using UnityEngine;

/// <summary>
/// Counting is 0, so an unset state starts counting.
/// </summary>
public enum BonusManagerState
{
	Counting,
	Idle
}

/// <summary>
/// Regular is 0, the default bonus.
/// </summary>
public enum BonusType
{
	Regular,
	Energy,
	Warp,
	Mine,
	Ufo,
}
