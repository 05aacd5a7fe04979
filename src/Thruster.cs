/*
 * Groups a ship's thruster particle emitters and light. Boost switches the main particles and the
 * light together. MoveLeft fires the right thruster and MoveRight the left, and StopMove silences
 * both.
 */
using UnityEngine;

[System.Serializable]
public class Thruster {

	public ParticleEmitter ThrusterParticles;
	public ParticleEmitter ThrusterLeft;
	public ParticleEmitter ThrusterRight;

	public Light ThrusterLight;

	public void BoostOn()
	{
		ThrusterLight.enabled = true;
		ThrusterParticles.emit = true;
	}
	
	public void BoostOff()
	{
		ThrusterLight.enabled = false;
		ThrusterParticles.emit = false;
	}
	
	public void MoveLeft()
	{
		ThrusterLeft.emit = false;
		ThrusterRight.emit = true;
	}
	public void MoveRight()
	{
		ThrusterLeft.emit = true;
		ThrusterRight.emit = false;
	}
	public void StopMove()
	{
		ThrusterLeft.emit = false;
		ThrusterRight.emit = false;
	}
}
