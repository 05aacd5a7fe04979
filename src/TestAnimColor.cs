/*
 * Swings a material's tint back and forth between two colours each frame. The blended colour is
 * eased toward colorTo, then back toward color, with InEasy choosing the direction.
 */
using UnityEngine;

public class TestAnimColor : MonoBehaviour {

	public Material AnimMaterial;
	public Color color;
	public Color colorTo;
	
	bool InEasy = true;

	Color colorA;

	// Use this for initialization
	void Start () {
		colorA = color;
	}
	
	// Update is called once per frame
	void Update () {		

		if(InEasy)
		{
			colorA = Color.Lerp(colorA, colorTo, 1f * Time.deltaTime);            
			AnimMaterial.SetColor("_TintColor", colorA); 
			
			
			// Exact float equality is rare with easing, so the string forms are compared instead.
			// The phase flips once the formatted components match.
			if(colorA.ToString().Equals(colorTo.ToString()))
			{
				InEasy = false;
							
			}
			
		}else{
			colorA = Color.Lerp(colorA, color, 1f * Time.deltaTime);            
			AnimMaterial.SetColor("_TintColor", colorA); 

			if(colorA.ToString().Equals(color.ToString()))
			{
				InEasy = true;
			}
		}		
	}
}
