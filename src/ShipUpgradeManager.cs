/*
 * Ship skill bonus kinds and weapon kinds. Each XmlEnum attribute fixes the text XmlSerializer
 * writes and reads for that member, so a member can be renamed without changing the XML as long as
 * its attribute string stays.
 */
using UnityEngine;

using System.Xml.Serialization;


public enum ShipSkillBonusType {
	[XmlEnum("Energy")]
	Energy,
	[XmlEnum("WarpEnergy")]
	WarpEnergy,
	[XmlEnum("Speed")]
	Speed,
	[XmlEnum("TurnSpeed")]
	TurnSpeed,
	[XmlEnum("Radar")]
	Radar,
	[XmlEnum("Unlock")]
	Unlock,
	[XmlEnum("DamageReduction")]
	DamageReduction,
	[XmlEnum("LaserDamageReduction")]
	LaserDamageReduction,
	[XmlEnum("LaserPower")]
	LaserPower,
	[XmlEnum("OrbitRechargeSpeed")]
	OrbitRechargeSpeed,
	
}

/// <summary>
/// Only one weapon type, BlueLaser, is defined.
/// </summary>
public enum ShipWeaponType {
	BlueLaser,
}
