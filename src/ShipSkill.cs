/*
 * Defines a skill read from XML: costs, icons, required skill IDs and a list of bonuses.
 * IsUnlockShip exposes an Unlock bonus value, which Player.UnlockSkill treats as a ship ID.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class ShipSkill
{
    [XmlAttribute("SkillId")]
    public int SkillId { get; set; }

    [XmlAttribute("SkillName")]
    public string SkillName { get; set; }

    [XmlAttribute("SkillDescription")]
    public string SkillDescription { get; set; }

    [XmlElement("ShipSkillBonus")]
    public List<ShipSkillBonus> ShipSkillBonuses { get; set; }

    [XmlAttribute("SkillRequiredEnergy")]
    public int SkillRequiredEnergy { get; set; }

    [XmlAttribute("SkillRequiredExp")]
    public int SkillRequiredExp { get; set; }

    [XmlAttribute("EnabledIco")]
    public string SkillEnabledIco { get; set; }

    [XmlAttribute("DisabledIco")]
    public string SkillDisabledIco { get; set; }

    [XmlElement("RequiredSkill")]
    public List<int> RequiredSkillsIds { get; set; }

    /// <summary>
    /// Returns the value of the first Unlock-type bonus, or 0 when there is none; only a positive
    /// result makes UnlockSkill unlock a ship.
    /// </summary>
    public int IsUnlockShip()
    {
        foreach (ShipSkillBonus InnerBonus in ShipSkillBonuses)
            if (InnerBonus.ShipSkillBonusType == ShipSkillBonusType.Unlock)
                return InnerBonus.BonusValue;
        return 0;
    }
}
