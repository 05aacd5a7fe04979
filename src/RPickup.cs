/*
 * Holds pickup settings read by XmlSerializer; each property maps to an XML attribute of the same
 * name.
 */
using System.Xml.Serialization;

public class RPickup
{
	[XmlAttribute("POnLevel")]
	public int POnLevel { get; set; }

	[XmlAttribute("PSpawnRadius")]
	public float PSpawnRadius { get; set; }

    [XmlAttribute("PMinRadius")]
    public float PMinRadius { get; set; }

	[XmlAttribute("PSpeed")]
	public float PSpeed { get; set; }

	[XmlAttribute("PTurnSpeed")]
	public float PTurnSpeed { get; set; }

	[XmlAttribute("PReactionTime")]
	public float PReactionTime { get; set; }
}
