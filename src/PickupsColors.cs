/*
 * Makes a material's tint swing between two colours. A caller invokes AnimateColors each frame,
 * and InEasy picks the target colour. An empty LeanTween value tween on the given GameObject acts
 * as an AnimTime-second timer whose completion flips the phase. LeanStarted keeps only one timer
 * running at a time.
 */
using UnityEngine;

[System.Serializable]
public class PickupsColors{

	public Material AnimMaterial;
	public Color StartColor;
	public Color EndColor;
	
	public float AnimTime = 2f;
	bool InEasy = true;
	bool LeanStarted;


	public void  AnimateColors (float deltaTime, GameObject gameObject)
	{

		if(InEasy)
		{
			// Each call covers a fraction of the remaining distance. Example: AnimTime 2 and
			// deltaTime 0.016 give t = 0.032. Color.Lerp clamps t at 1, so a long frame snaps
			// straight to the target.
			AnimMaterial.SetColor("_TintColor", Color.Lerp(AnimMaterial.GetColor("_TintColor"), EndColor, this.AnimTime * deltaTime)); 
		        
			if(!LeanStarted)
			{
				LeanStarted = true;
				// The update lambda is empty. The tween only times the phase, and its completion
				// switches InEasy and allows the next timer.
				LeanTween.value(gameObject,(alpha) => {
	        		
	        	},0,1,this.AnimTime).setEase(LeanTweenType.linear).setOnComplete(() => {
					InEasy = false;      
	        		LeanStarted = false;
	        	});
			}
		}else{	
			
			AnimMaterial.SetColor("_TintColor", Color.Lerp(AnimMaterial.GetColor("_TintColor"), StartColor, this.AnimTime * deltaTime));  
	        
			if(!LeanStarted)
			{
				LeanStarted = true;
				LeanTween.value(gameObject,(alpha) => {
	        		
	        	},0,1,this.AnimTime).setEase(LeanTweenType.linear).setOnComplete(() => {
					InEasy = true;	        		
	        		LeanStarted = false;
	        	});
			}
		}
	}

}
