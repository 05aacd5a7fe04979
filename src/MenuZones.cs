using UnityEngine;

/// <summary>
/// Galaxy zones of the zone map; each value is the zone's ZoneId.
/// </summary>
public enum MenuZones
{
    Zone1 = 1,
    Zone2 = 2,
    Zone3 = 3,
}
