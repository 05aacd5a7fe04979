/*
 * Marks one ship entry in the menu: each LateUpdate shows ActiveGo only when GlobalController's
 * selected ship has this ShipId, and SetShipActive makes this ship the selected one.
 */
using UnityEngine;

public class MenuShipItem : MonoBehaviour 
{
	public int ShipId;
	public GameObject ActiveGo;
	public string ShipName {get;set;}
	void Awake () 
	{        
		ActiveGo.SetActive(false);
	}   
	
	void Start () 
	{
		ShipName = Singleton<GlobalController>.Instance.GetShip(ShipId).ShipName;
	}

	void LateUpdate()
	{        
		CheckIfActive();
	}

	public void SetShipActive()
	{
		Singleton<GlobalController>.Instance.SetActiveShip(ShipId);
	}

	void CheckIfActive()
	{
		if(Singleton<GlobalController>.Instance.SelectedShip.ShipId.Equals(ShipId)) 
		{
			ActiveGo.SetActive(true);			
		} 
		else 
		{
			ActiveGo.SetActive(false);			
		}
	}
}
