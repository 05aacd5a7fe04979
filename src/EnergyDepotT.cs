/*
 * Passes each laser hit on to the linked EnergyDepot unchanged.
 */
using UnityEngine;

public class EnergyDepotT : MonoBehaviour {

	public EnergyDepot EnergyDepot;

	public void LaserHit( LaserType LaserType, float damage ) {
		EnergyDepot.LaserHit( LaserType, damage );
	}

}
