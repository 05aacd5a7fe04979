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

/// <summary>
/// Score multiplier ("combo"): every award and penalty is multiplied by ScoreModifier, which
/// rises after each scored pickup or kill and falls on asteroid and mine hits, never below 1.
/// </summary>
public class BonusManager : MonoBehaviour
{
    public int ScoreModifier = 1;

    public void IncreaseModifier()
    {
        ScoreModifier++;
    }

    public void DecreaseModifier()
    {
        if (ScoreModifier > 1)
            ScoreModifier--;
    }

    public void Reset()
    {
        ScoreModifier = 1;
    }
}
