/*
 * Backs a ship summary card. Getters return the ship's name and preformatted stat strings from
 * GlobalController for ShipId, or placeholders when the ship lookup returns null. LateUpdate polls
 * the player's unlock state and hides the lock image once the ship becomes unlocked.
 */
using TMPro;
using UnityEngine;

//------------------------------------------------------
public class TechTreeShipInfo : MonoBehaviour {
	
	public GameObject LockImg;
	/// <summary>
	/// Latch for the lock image; once it is hidden, nothing shows it again.
	/// </summary>
	private bool _Done = false;
	
	/// <summary>
	/// Chooses which ship the card reads; it defaults to 1 unless set elsewhere.
	/// </summary>
	public int ShipId = 1;
	
	//------------------------------------
	// PROPERTIES
	//------------------------------------
	public string ShipName {
		get {
			// Each getter looks the ship up twice, once for the null check and once for the value.
			if(Singleton<GlobalController>.Instance.GetShip(ShipId) != null) {
				return Singleton<GlobalController>.Instance.GetShip(ShipId).ShipName;
			} else {
				return "ShipName";
			}
		}
	} // ShipName
	
	public string ShipEnergy {
		get {
			if(Singleton<GlobalController>.Instance.GetShip(ShipId) != null) {
				return Singleton<GlobalController>.Instance.GetShip(ShipId).GetShipEnergyStr();
			} else {
				return "0";
			}
		}
	} // ShipEnergy
	
	public string ShipWarpEnergy {
		get {
			if(Singleton<GlobalController>.Instance.GetShip(ShipId) != null) {
				return Singleton<GlobalController>.Instance.GetShip(ShipId).GetShipWarpEnergyStr();
			} else {
				return "0";
			}
		}
	} // ShipWarpEnergy
	
	public string ShipSpeed {
		get {
			if(Singleton<GlobalController>.Instance.GetShip(ShipId) != null) {
				return Singleton<GlobalController>.Instance.GetShip(ShipId).GetShipSpeedStr();
			} else {
				return "0";
			}
		}
	} // ShipSpeed
	
	public string ShipTurnSpeed {
		get {
			if(Singleton<GlobalController>.Instance.GetShip(ShipId) != null) {
				return Singleton<GlobalController>.Instance.GetShip(ShipId).GetShipTurnSpeedStr();
			} else {
				return "0";
			}
		}
	} // ShipTurnSpeed
	
	public string ShipRadarRange {
		get {
			if(Singleton<GlobalController>.Instance.GetShip(ShipId) != null) {
				return Singleton<GlobalController>.Instance.GetShip(ShipId).GetShipRadarRangeStr();
			} else {
				return "0";
			}
		}
	} // ShipRadarRange
	
	//------------------------------------
	// PRIVATE METHODS
	//------------------------------------
	// Use this for initialization
	void Start () {
	}
	
	// LateUpdate is called once per frame
	void LateUpdate () {
		// _Done is tested first so the lookups stop after unlocking, and the player null check
		// comes before IsShipUnlocked so polling before a player exists does nothing.
		if(!_Done && Singleton<GlobalController>.Instance.Player != null && Singleton<GlobalController>.Instance.Player.IsShipUnlocked(ShipId)) {
			_Done = true;
			LockImg.SetActive(false);
		}
	}
	
} // TechTreeShipInfo
