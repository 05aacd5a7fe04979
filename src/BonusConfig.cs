using UnityEngine;

/// <summary>
/// Score and energy awards per pickup or kill; the scores are multiplied by the ScoreModifier.
/// </summary>
[System.Serializable]
public class BonusConfig
{
    public int RegularPickupBonus = 10;
    public int RegularPickupEnergyBonus = 5;
    public int MineBonus = 50;
    public int UfoBonus = 100;
    public int EnergyPickupBonus = 25;
    public int WarpEnergyPickupBonus = 25;
}
