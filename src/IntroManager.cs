/*
 * Runs the warp-in intro that opens a level. Start saves the camera's distance and tilt, applies
 * the intro values, disables the player's sphere collider, and picks the tutorial, weapon tutorial
 * or mission objectives by zone and node. Once the game state becomes Intro, Update raises the
 * player's speed, schedules the warp effect, and calls StartAnimation when the player gets near
 * the start point. StartAnimation restores the saved speeds and tweens the camera, clouds, stars
 * and tunnel back. When the camera distance tween finishes, UiShown shows the HUD and switches the
 * state to Playing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using TeamUtility.IO;
using UnityEngine;

public class IntroManager : MonoBehaviour
{
    public PlayerController PlayerController;
    public CameraFollow CameraFollow;
	public GameObject IntroObjects;
	public SgtWrappedStarfield Clouds;
	public SgtWrappedStarfield WarpStars;
	public Material WarpTunnelMat;

	/// <summary>
	/// Holds the camera distance from before the intro so StartAnimation can tween back to it; the
	/// public Distance is the value used during the intro.
	/// </summary>
	private float _Distance;
	public float Distance = 10f;
	private float _Tilt;
	public float Tilt = -10;

	/// <summary>
	/// Hold the player's speed limits from when the intro begins; StartAnimation puts them back.
	/// </summary>
	private float _MinSpeed;
	private float _MaxSpeed;

	/// <summary>
	/// These flags make each block in Update run once, because each is set the first frame its
	/// condition holds.
	/// </summary>
	public bool AnimStarted = false;
	public bool TutorialStarted = false;
	public bool IntroStarted = false;
	private bool WarpInStarted = false;

	// Use this for initialization
	private void Start () {
		Singleton<GameController>.Instance.GameState = GameState.Tutorial;
		Singleton<HUDController>.Instance.HideUiImmediate();

		PlayerController.PlayerTransform.position = Singleton<GameController>.Instance.EntryPoint.position;
		// Stays off for the whole intro and is turned back on in UiShown.
		PlayerController.GetComponent<SphereCollider>().enabled = false;

		IntroObjects.SetActive(true); //Set Cloud etc .. Acitve Ture for generate Mesh
		IntroObjects.SetActive(true);

		Color c = WarpTunnelMat.GetColor("_TintColor");
		c.a = 0.7f;
		WarpTunnelMat.SetColor("_TintColor", c);

		_Distance = CameraFollow.Distance;
		CameraFollow.Distance = Distance;

		_Tilt = CameraFollow.Tilt;
		CameraFollow.Tilt = Tilt;

		CameraFollow.MoveDampening = 1000;

		// In zone 1, node 1 starts the main tutorial unless it is already completed, in which case
		// only a replay option is shown; nodes 8 and 10 do the same with the weapon tutorial.
		if (Singleton<GlobalController>.Instance.SelectedZone.ZoneId == 1 && Singleton<GlobalController>.Instance.SelectedLevel.NodeId == 1)
		{
			if (!this.TutorialStarted && !Singleton<GlobalController>.Instance.Player.IsTutorialCompleted)
			{
				MasterAudio.StopAllSoundsOfTransform(base.transform);
				this.TutorialStarted = true;
				Singleton<TutorialManager>.Instance.StartTutorial();
			}
			else
			{
				Singleton<HUDController>.Instance.ShowTutorialReplay();
			}
		}
		else if (Singleton<GlobalController>.Instance.SelectedZone.ZoneId == 1 && (Singleton<GlobalController>.Instance.SelectedLevel.NodeId == 8 || Singleton<GlobalController>.Instance.SelectedLevel.NodeId == 10))
		{
			if (!this.TutorialStarted && !Singleton<GlobalController>.Instance.Player.IsWeaponIntroCompleted)
			{
				MasterAudio.StopAllSoundsOfTransform(base.transform);
				this.TutorialStarted = true;
				Singleton<TutorialManager>.Instance.StartWeaponTutorial();
			}
			else
			{
				Singleton<HUDController>.Instance.ShowMissionObjectives();
			}
		}
		else
		{
			Singleton<HUDController>.Instance.ShowMissionObjectives();
		}

	}
	

	private void Update()
	{
		if (!this.WarpInStarted && Singleton<GameController>.Instance.GameState == GameState.Intro)
		{
			this.WarpInStarted = true;

			// The warp effect appears 1.8 seconds after the Intro state is first seen.
			LeanTween.delayedCall(1.8f, delegate()
			{
				PlayerController.WarpIn.SetActive(true);
			});
		}

		if (!this.IntroStarted && Singleton<GameController>.Instance.GameState == GameState.Intro)
		{
			this.IntroStarted = true;
			this._MinSpeed = PlayerController.MinSpeed;
			this._MaxSpeed = PlayerController.MaxSpeed;
			// For the flight in, the speed limits are raised to 200–300 and vertical velocity is
			// set to 200; the old limits were saved just above.
			PlayerController.MinSpeed = 200f;
			PlayerController.MaxSpeed = 300f;
			PlayerController.velocity.y = 200f;

			MasterAudio.PlaySoundAndForget("WarpOutP");
		}

		// With radii of 15 and 15, this fires once the player is less than 30 units from
		// StartPoint.
		if (Singleton<GameController>.Instance.GameState == GameState.Intro && !this.AnimStarted && CheckCollision(15f, PlayerController.PlayerTransform.position, 15f, Singleton<GameController>.Instance.StartPoint.position))
		{
			this.AnimStarted = true;

			MasterAudio.FadeSoundGroupToVolume("Inwarp", 0, 0.5f, delegate()
			{
				MasterAudio.StopAllOfSound("Inwarp");
			});

			this.StartAnimation();
		}
	}

	private void StartAnimation()
	{
		LeanTween.delayedCall(2f, delegate()
		{
			DestroyImmediate(PlayerController.WarpIn);
		});

		MasterAudio.PlaySoundAndForget("WarpOut");
		Singleton<HUDController>.Instance.ReportAlert(Singleton<GlobalController>.Instance.SelectedLevel.NodeName + " System", ColorUtils.HexToRGB("FF6600"));

		PlaylistController.InstanceByName("PlaylistController", true).PlayRandomSong();

		// Restore speed to original values
		PlayerController.MinSpeed = _MinSpeed;
		PlayerController.MaxSpeed = _MaxSpeed;

		// Animate speed changes
		LeanTween.value(this.gameObject, delegate(float alpha) {
			PlayerController.velocity.y = alpha;
		}, 200f, _MinSpeed, 1f).setEase(LeanTweenType.linear);


		float oldTilt = this.CameraFollow.Tilt;
		float oldDist = this.CameraFollow.Distance;
		float oldBri = this.Clouds.Brightness;
		float oldStretch = this.WarpStars.StretchScale;
		// This is a local copy; the tween below changes its alpha and writes it back every step.
		// The alpha fades from the 0.7 set in Start to 0.
		Color TunnelColor = WarpTunnelMat.GetColor("_TintColor");

		LeanTween.value(this.gameObject, delegate(float alpha) {
			this.CameraFollow.Tilt = alpha;
		}, oldTilt, _Tilt, 2f).setEase(LeanTweenType.linear);

		LeanTween.value(this.gameObject, delegate(float alpha) {
			this.Clouds.Brightness = alpha;
		}, oldBri, 0f, 3f).setEase(LeanTweenType.linear);

		LeanTween.value(this.gameObject, delegate(float alpha) {
			this.WarpStars.StretchScale = alpha;
		}, oldStretch, 0f, 2f).setEase(LeanTweenType.linear);

		// This tween's completion ends the intro; the other tweens have no callback.
		LeanTween.value(this.gameObject, delegate(float alpha) {
			this.CameraFollow.Distance = alpha;
		}, oldDist, _Distance, 2f).setEase(LeanTweenType.linear).setOnComplete(delegate {
			this.UiShown();
		});

		LeanTween.value(this.gameObject, delegate(float alpha) {
			TunnelColor.a = alpha;
			this.WarpTunnelMat.SetColor("_TintColor", TunnelColor);
		}, TunnelColor.a, 0, 2f).setEase(LeanTweenType.linear);

	}

	private void UiShown()
	{
		Singleton<HUDController>.Instance.ShowUi(0.5f);
		IntroObjects.SetActive(false);

		Singleton<GameController>.Instance.GameState = GameState.Playing;
		PlayerController.GetComponent<SphereCollider>().enabled = true;
	}

	public bool CheckCollision(float radiusA, Vector3 OriginA, float RadiusB, Vector3 OriginB)
	{
		// Compares the squared distance with the squared sum of the radii, which avoids a square
		// root. For radii 15 and 15 the limit is 900, so points 29 apart (841) count as colliding
		// and points 31 apart (961) do not.
		return Mathf.Abs((OriginA - OriginB).sqrMagnitude) < Mathf.Abs((radiusA + RadiusB) * (radiusA + RadiusB));
	}
}
