/*
 * Data classes that XmlSerializer reads a level layout into. The root element "Data" holds
 * LevelZone elements, each zone holds LevelNode elements, and each node carries id, name, credit
 * and exp attributes plus optional pickup and mission child elements. A node lists the ids of its
 * parent nodes. GetLevelNode lets callers look up a node inside a zone by id.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

public class LevelNode
{
	
	[XmlAttribute("NodeId")]
	public int NodeId { get; set; }
	[XmlAttribute("NodeName")]
	public string NodeName { get; set; }
	[XmlAttribute("Credits")]
	public int Credits { get; set; }
	[XmlAttribute("Exp")]
	public int Exp { get; set; }
	
	/// <summary>
	/// Each repeated ParentNode element adds one parent node id to this list.
	/// </summary>
	[XmlElement("ParentNode")]
	public List<int> ParentNodes { get; set; }

	[XmlElement("RPickup")]
	public RPickup RPickup { get; set; }

	[XmlElement("EPickup")]
	public EPickup EPickup { get; set; }

	[XmlElement("WPickup")]
	public WPickup WPickup { get; set; }

	[XmlElement("Mission")]
	public Mission Mission { get; set; }
}

public class LevelZone
{
	[XmlAttribute("ZoneId")]
	public int ZoneId { get; set; }
	[XmlAttribute("ParentZoneId")]
	public int ParentZoneId { get; set; }
	[XmlAttribute("ZoneName")]
	public string ZoneName { get; set; }
	
	[XmlElement("LevelNode")]
	public List<LevelNode> ZoneNodes { get; set; }

	/// <summary>
	/// Scans the list in order and returns the first node whose id matches, so the earliest entry
	/// wins if ids repeat; returns null when no node matches.
	/// </summary>
	public LevelNode GetLevelNode(int NodeId) {
		foreach (LevelNode node in ZoneNodes)
		{
			if (NodeId.Equals(node.NodeId))
				return node;
		}
		return null;
	}
}

[XmlRoot("Data")]
public class LevelsDataContainer
{
	[XmlElement("LevelZone")]
	public List<LevelZone> LevelZones { get; set; }
}

public class Mission
{
	[XmlAttribute("PGoal")]
	public int PGoal { get; set; }
	[XmlAttribute("PTime")]
	public float PTime { get; set; }
	[XmlAttribute("Description")]
	public string Description { get; set; }
}

/// <summary>
/// Spawn settings for energy pickups, read from attributes of the EPickup element.
/// </summary>
public class EPickup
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
