/*
 * Supplies display strings for the selected ship's name and stats by reading
 * GlobalController.SelectedShip on every access, so the text follows selection changes without
 * caching. With no ship selected, each property falls back to a placeholder: "ShipName" for the
 * name and "0" for each stat. Start and Update are empty.
 */
using UnityEngine;

public class MenuShipInfo : MonoBehaviour 
{
	public string ShipName
    {
        get 
		{ 
			if(Singleton<GlobalController>.Instance.SelectedShip != null)
			{
            	return Singleton<GlobalController>.Instance.SelectedShip.ShipName; 
            }
            return "ShipName";
        }
    }

    /// <summary>
    /// Each stat string comes already formatted from the ship's own Get...Str method; this class
    /// only adds the null fallback.
    /// </summary>
    public string ShipEnergy
    {
        get 
		{ 
			if(Singleton<GlobalController>.Instance.SelectedShip != null)
            	return Singleton<GlobalController>.Instance.SelectedShip.GetShipEnergyStr();
            return "0";
        }
    }

    public string ShipWarpEnergy
    {
        get 
		{ 
			if(Singleton<GlobalController>.Instance.SelectedShip != null)
			{
            	return Singleton<GlobalController>.Instance.SelectedShip.GetShipWarpEnergyStr();
            }
            return "0";
        }
    }

    public string ShipSpeed
    {
        get 
		{ 
			if(Singleton<GlobalController>.Instance.SelectedShip != null)
			{
            	return Singleton<GlobalController>.Instance.SelectedShip.GetShipSpeedStr();
            }
            return "0";
        }
    }

    public string ShipTurnSpeed
    {
        get 
		{ 
			if(Singleton<GlobalController>.Instance.SelectedShip != null)
			{
            	return Singleton<GlobalController>.Instance.SelectedShip.GetShipTurnSpeedStr();
            }
            return "0";
        }
    }

    public string ShipRadarRange
    {
        get 
		{ 
			if(Singleton<GlobalController>.Instance.SelectedShip != null)
			{
            	return Singleton<GlobalController>.Instance.SelectedShip.GetShipRadarRangeStr();
            }
            return "0";
        }
    }

	void Start () 
	{

	}

	void Update () 
	{

	}
}
