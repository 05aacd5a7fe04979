/*
 * Shows a low-energy warning banner over the game. Each LateUpdate polls the GameController's real
 * player and game state. While energy is under 30% it fades two background sprites and a label in
 * and out with a looping LeanTween and plays an alarm. StopAnimWarning cancels the tween, stops
 * the alarm and zeroes alpha through InitColors, which Start also calls so the banner begins
 * hidden. AnimStarted keeps the start branch from running again on every frame.
 */
using UnityEngine;

public class EnergyWarningNotification : MonoBehaviour {

	public UILabel Text;
	public UISprite UpBg;
	public UISprite DownBg;		

	Color bgColor;
	Color textColor;

	bool AnimStarted;

	// Use this for initialization
	void Awake () {
		
	}
	
	// Use this for initialization
	void Start () {	
		InitColors();
	}
	
	// Update is called once per frame
	void LateUpdate () {					
		// Energy at exactly 0.3 matches neither this branch nor the next, so the banner keeps
		// whatever state it already has. Example: 0.25 while Playing starts it, and a later 0.31
		// stops it.
		if(!AnimStarted && (float)(Singleton<GameController>.Instance.RealPlayer.EnergyPercentage) < 0.3f && Singleton<GameController>.Instance.RealPlayer.PlayerState != PlayerState.Dead && Singleton<GameController>.Instance.RealPlayer.PlayerState != PlayerState.OnGate && Singleton<GameController>.Instance.GameState == GameState.Playing)
		{
			AnimStarted = true;
			StartAnimWarning();  
		}else if(AnimStarted && (float)(Singleton<GameController>.Instance.RealPlayer.EnergyPercentage) > 0.3f && Singleton<GameController>.Instance.RealPlayer.PlayerState != PlayerState.Dead)
		{
			// Rising energy stops the banner even while paused, since this branch does not check
			// GameState.
			AnimStarted = false;
			StopAnimWarning();	
		}else if(Singleton<GameController>.Instance.GameState == GameState.Paused || Singleton<GameController>.Instance.RealPlayer.PlayerState == PlayerState.Dead || Singleton<GameController>.Instance.RealPlayer.PlayerState == PlayerState.OnGate)
		{
			// Paused, dead or on a gate always hides the banner, even if it was not
			// animating.
			AnimStarted = false;
			StopAnimWarning();	
		}
	}
	

	void StartAnimWarning()
	{
		Color bgColor = this.UpBg.color;
		Color textColor = this.Text.color;
		
		// The lambda writes into copies of the current colours, so RGB is kept and only alpha
		// moves. Going 0 to 1 over 0.5 s in ping-pong gives a full fade in and out every second
		// until cancelled.
		LeanTween.value(this.gameObject, (alpha) => {
			
			bgColor.a = alpha;		
			textColor.a = alpha;
			this.UpBg.color = bgColor;			
			this.DownBg.color = bgColor;		
			this.Text.color = textColor;
			
		},0,1,0.5f).setEase(LeanTweenType.easeInSine).setLoopType(LeanTweenType.pingPong);

		// Played once per start, not once per tween loop.
		MasterAudio.PlaySoundAndForget("EnergyAlarm");
		
	}
	
	
	void StopAnimWarning()
	{			
		// Cancels every LeanTween running on this GameObject, not only the warning fade.
		LeanTween.cancel(this.gameObject);
		MasterAudio.StopAllOfSound("EnergyAlarm");
		InitColors();
	}
	
	
	/// <summary>
	/// Keeps each colour's RGB and sets alpha to 0, so the banner is invisible but ready to fade in
	/// with its original tint.
	/// </summary>
	void InitColors()
	{
		Color bgColor = this.UpBg.color;
		Color textColor = this.Text.color;
		
		bgColor.a = 0f;
		textColor.a = 0f;
		
		this.UpBg.color = bgColor;
		this.DownBg.color = bgColor;
		this.Text.color = textColor;
	}

}
