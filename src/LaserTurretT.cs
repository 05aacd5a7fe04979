/*
 * Passes laser hits on this object to the linked LaserTurret, unchanged.
 */
using UnityEngine;

public class LaserTurretT : MonoBehaviour 
{
	public LaserTurret LaserTurret;
    
    public void LaserHit(LaserType LaserType, float damage) 
    {
    	LaserTurret.LaserHit(LaserType, damage);
    }
}
