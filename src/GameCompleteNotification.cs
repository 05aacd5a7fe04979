/*
 * Shows a game-complete banner when the GameController reports GameComplete during play.
 * LateUpdate polls that flag together with the real player's state, and it hides the banner again
 * on pause, death or gate. The fade, stop and reset steps match the low-energy banner, with a
 * slower tween and no sound.
 */
using UnityEngine;

public class GameCompleteNotification : MonoBehaviour {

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
		// Starts only once per display, while playing and neither dead nor on the gate.
		if(!AnimStarted && Singleton<GameController>.Instance.GameComplete && Singleton<GameController>.Instance.RealPlayer.PlayerState != PlayerState.Dead && Singleton<GameController>.Instance.RealPlayer.PlayerState != PlayerState.OnGate && Singleton<GameController>.Instance.GameState == GameState.Playing)
		{
			AnimStarted = true;
			StartAnimWarning();  
		}else if(AnimStarted && Singleton<GameController>.Instance.GameComplete && Singleton<GameController>.Instance.RealPlayer.PlayerState == PlayerState.Dead)
		{
			AnimStarted = false;
			StopAnimWarning();	
		}else if(AnimStarted && Singleton<GameController>.Instance.GameComplete)
		{
			// GameComplete stays true, so once the banner is stopped the first branch starts it
			// again on the next frame that is Playing.
			if(Singleton<GameController>.Instance.GameState == GameState.Paused || Singleton<GameController>.Instance.RealPlayer.PlayerState == PlayerState.Dead || Singleton<GameController>.Instance.RealPlayer.PlayerState == PlayerState.OnGate)
			{
				AnimStarted = false;
				StopAnimWarning();	
			}
		}
	}
	

	void StartAnimWarning()
	{
		Color bgColor = this.UpBg.color;
		Color textColor = this.Text.color;
		
		// Same fade as the energy warning but 1 s each way, so one full cycle lasts two seconds.
		LeanTween.value(this.gameObject, (alpha) => {
			
			bgColor.a = alpha;		
			textColor.a = alpha;
			this.UpBg.color = bgColor;			
			this.DownBg.color = bgColor;		
			this.Text.color = textColor;
			
		},0,1,1f).setEase(LeanTweenType.easeInSine).setLoopType(LeanTweenType.pingPong);
		
	}
	
	
	void StopAnimWarning()
	{			
		LeanTween.cancel(this.gameObject);
		InitColors();
	}
	
	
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
