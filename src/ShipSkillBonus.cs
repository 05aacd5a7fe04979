/*
 * One skill bonus from XML; the type attribute is parsed into a ShipSkillBonusType and paired with
 * an integer value.
 */
using System.Xml.Serialization;

public class ShipSkillBonus
{
    [XmlAttribute("BonusName")]
    public string BonusName { get; set; }

    [XmlAttribute("ShipSkillBonusType")]
    public ShipSkillBonusType ShipSkillBonusType { get; set; }

    [XmlAttribute("BonusValue")]
    public int BonusValue { get; set; }
}
