/*
 * Describes one ship loaded from XML, with base stats as attributes and ShipSkill child elements.
 * The string methods and GetShipStats take bonuses only from skills that GlobalController's Player
 * reports unlocked for this ShipId. For each bonus type they use the single largest value rather
 * than a sum. The strings append that bonus in a colour tag for display, while GetShipStats
 * returns the numbers keyed by bonus type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
public class Ship
{
    [XmlAttribute("ShipId")]
    public int ShipId { get; set; }

    [XmlAttribute("ShipName")]
    public string ShipName { get; set; }

    [XmlAttribute("ShipEnergy")]
    public int ShipEnergy { get; set; }

	[XmlAttribute("ShipWarpEnergy")]
    public int ShipWarpEnergy { get; set; }

	[XmlAttribute("ShipSpeed")]
    public int ShipSpeed { get; set; }

	[XmlAttribute("ShipTurnSpeed")]
    public int ShipTurnSpeed { get; set; }
	
	[XmlAttribute("ShipRadarRange")]
    public int ShipRadarRange { get; set; }

	[XmlAttribute("ShipBaseLaserDamage")]
	public float ShipBaseLaserDamage { get; set; }

	[XmlAttribute("LaserFireSpeed")]
	public float LaserFireSpeed { get; set; }

    [XmlAttribute("LaserEnergyConsume")]
    public float LaserEnergyConsume { get; set; }

    [XmlElement("ShipSkill")]
    public List<ShipSkill> ShipSkills { get; set; }

    /// <summary>
    /// Takes the base energy plus the highest Energy bonus among unlocked skills. Base 100 with
    /// unlocked bonuses of 10 and 25 gives "100" followed by a coloured "+25". With no positive
    /// bonus, only the base is returned.
    /// </summary>
    public string GetShipEnergyStr()
    {
        string ti = ShipEnergy.ToString();
        int off = 0;
        foreach (ShipSkill InnerSkill in ShipSkills)
        {
            if (Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(ShipId, ((InnerSkill.SkillId))))
                foreach (ShipSkillBonus InnerBonus in InnerSkill.ShipSkillBonuses)
                    if (InnerBonus.ShipSkillBonusType == ShipSkillBonusType.Energy)
                        if (InnerBonus.BonusValue > off)
                            off = InnerBonus.BonusValue;
        }
        if (off > 0)
            ti += " <#63f4fd>+" + off + "</color>";
        return ti;
    }

    /// <summary>
    /// Same pattern as GetShipEnergyStr, using WarpEnergy bonuses.
    /// </summary>
    public string GetShipWarpEnergyStr()
    {
        string ti = ShipWarpEnergy.ToString();
        int off = 0;
        foreach (ShipSkill InnerSkill in ShipSkills)
        {
            if (Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(ShipId, ((InnerSkill.SkillId))))
                foreach (ShipSkillBonus InnerBonus in InnerSkill.ShipSkillBonuses)
                    if (InnerBonus.ShipSkillBonusType == ShipSkillBonusType.WarpEnergy)
                        if (InnerBonus.BonusValue > off)
                            off = InnerBonus.BonusValue;
        }
        if (off > 0)
            ti += " <#63f4fd>+" + off + "</color>";
        return ti;
    }

    /// <summary>
    /// Same pattern as GetShipEnergyStr, using Speed bonuses.
    /// </summary>
    public string GetShipSpeedStr()
    {
        string ti = ShipSpeed.ToString();
        int off = 0;
        foreach (ShipSkill InnerSkill in ShipSkills)
        {
            if (Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(ShipId, ((InnerSkill.SkillId))))
                foreach (ShipSkillBonus InnerBonus in InnerSkill.ShipSkillBonuses)
                    if (InnerBonus.ShipSkillBonusType == ShipSkillBonusType.Speed)
                        if (InnerBonus.BonusValue > off)
                            off = InnerBonus.BonusValue;
        }
        if (off > 0)
            ti += " <#63f4fd>+" + off + "</color>";
        return ti;
    }

    /// <summary>
    /// Same pattern as GetShipEnergyStr, using TurnSpeed bonuses.
    /// </summary>
    public string GetShipTurnSpeedStr()
    {
        string ti = ShipTurnSpeed.ToString();
        int off = 0;
        foreach (ShipSkill InnerSkill in ShipSkills)
        {
            if (Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(ShipId, ((InnerSkill.SkillId))))
                foreach (ShipSkillBonus InnerBonus in InnerSkill.ShipSkillBonuses)
                    if (InnerBonus.ShipSkillBonusType == ShipSkillBonusType.TurnSpeed)
                        if (InnerBonus.BonusValue > off)
                            off = InnerBonus.BonusValue;
        }
        if (off > 0)
            ti += " <#63f4fd>+" + off + "</color>";
        return ti;

    }

    /// <summary>
    /// Same pattern as GetShipEnergyStr, using Radar bonuses.
    /// </summary>
    public string GetShipRadarRangeStr()
    {
        string ti = ShipRadarRange.ToString();
        int off = 0;
        foreach (ShipSkill InnerSkill in ShipSkills)
        {
            if (Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(ShipId, ((InnerSkill.SkillId))))
                foreach (ShipSkillBonus InnerBonus in InnerSkill.ShipSkillBonuses)
                    if (InnerBonus.ShipSkillBonusType == ShipSkillBonusType.Radar)
                        if (InnerBonus.BonusValue > off)
                            off = InnerBonus.BonusValue;
        }
        if (off > 0)
            ti += " <#63f4fd>+" + off + "</color>";
        return ti;

    }

    /// <summary>
    /// Linear search by SkillId; returns null when the ship has no skill with that ID.
    /// </summary>
    public ShipSkill GetSkill(int SkillId)
    {
        foreach (ShipSkill InnerSkill in ShipSkills)
            if (InnerSkill.SkillId.Equals(SkillId))
                return InnerSkill;
        return null;
    }

    /// <summary>
    /// Seeds nine bonus types at 0 so every key exists, then keeps the largest bonus per type from
    /// unlocked skills. Because seeded types start at 0, a negative bonus never lowers them, while
    /// a type that is not seeded takes its first bonus as it is.
    /// </summary>
    public Dictionary<ShipSkillBonusType, int> GetShipStats()
    {
        Dictionary<ShipSkillBonusType, int> Ret = new Dictionary<ShipSkillBonusType, int>();
        Ret.Add(ShipSkillBonusType.Energy, 0);
        Ret.Add(ShipSkillBonusType.WarpEnergy, 0);
        Ret.Add(ShipSkillBonusType.Speed, 0);
        Ret.Add(ShipSkillBonusType.TurnSpeed, 0);
        Ret.Add(ShipSkillBonusType.Radar, 0);
        Ret.Add(ShipSkillBonusType.DamageReduction, 0);
        Ret.Add(ShipSkillBonusType.OrbitRechargeSpeed, 0);
        Ret.Add(ShipSkillBonusType.LaserPower, 0);
        Ret.Add(ShipSkillBonusType.LaserDamageReduction, 0);

        foreach (ShipSkill InnerSkill in ShipSkills)
        {
            if (Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(ShipId, ((InnerSkill.SkillId))))
                foreach (ShipSkillBonus InnerBonus in InnerSkill.ShipSkillBonuses)
                {
                    if (Ret.ContainsKey(InnerBonus.ShipSkillBonusType))
                    {
                        if (InnerBonus.BonusValue > Ret[InnerBonus.ShipSkillBonusType])
                            Ret[InnerBonus.ShipSkillBonusType] = InnerBonus.BonusValue;
                    }
                    else
                    {
                        Ret.Add(InnerBonus.ShipSkillBonusType, InnerBonus.BonusValue);
                    }
                }
        }

        // Base stats are added only to these five types; the other seeded types hold bonus values
        // alone. For example, ShipSpeed 8 with a best Speed bonus of 2 gives 10.
        Ret[ShipSkillBonusType.Energy] += ShipEnergy;
        Ret[ShipSkillBonusType.WarpEnergy] += ShipWarpEnergy;
        Ret[ShipSkillBonusType.Speed] += ShipSpeed;
        Ret[ShipSkillBonusType.TurnSpeed] += ShipTurnSpeed;
        Ret[ShipSkillBonusType.Radar] += ShipRadarRange;


        return Ret;
    }
}
