/*
 * Holds pickup settings read by XmlSerializer; each property maps to a same-named XML attribute.
 */
using System.Xml.Serialization;

public class WPickup
{
	[XmlAttribute("PSpawn")]
	public int PSpawn { get; set; }

	[XmlAttribute("POnScene")]
	public int POnScene { get; set; }

	[XmlAttribute("PTTL")]
	public float PTTL { get; set; }

	[XmlAttribute("PSpawnRadius")]
	public float PSpawnRadius { get; set; }
}
