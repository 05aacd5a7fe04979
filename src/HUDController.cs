/*
 * Drives the in-game heads-up display. Each frame, while the player is flying in the Playing
 * state, it copies energy, warp energy, heat, speed and level progress from the player and mission
 * singletons into public fields and labels, scales the main camera shake by heat, and places
 * edge-of-screen arrows toward the nearest orbital object and, once the game is complete, toward
 * the star gate. A coroutine started in Start re-sorts the orbital objects by distance once per
 * second to choose the arrow's target. The pause, fail, win, tutorial and mission-objective
 * windows share one pattern: fade a shared overlay in, then slide a menu down 1000 units, and
 * reverse those steps to hide it, with tweens on estimated real time so they still run while
 * Time.timeScale is 0. A shared CanAct flag blocks pause, replay and unpause requests while those
 * animations run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Reached through Singleton&lt;HUDController&gt;.Instance, the same pattern this class uses to
/// reach GameController, GlobalController and MissionController.
/// </summary>
public class HUDController : Singleton<HUDController>
{
	/// <summary>
	/// These values are refreshed by UpdateGUIElements only during flight in the Playing state, and
	/// keep their last values otherwise. UpdateCameraShake compares PlayerHeat against
	/// StartCameraShakeAt.
	/// </summary>
	public float PlayerEnergy;
	public int PlayerEnergyCount = 0;
	public float PlayerWarpEnergy;
	public int PlayerWarpEnergyCount = 0;
	public float PlayerHeat;
	public float PlayerSpeed;
	public float LevelProgress;

	public UILabel EnergyLabel;
	public UILabel WarpEnergyLabel;
	public UILabel ScoreLabel;

	public CameraShake CameraShake;
    /// <summary>
    /// Heat threshold: the camera starts shaking once PlayerHeat is at or above this value.
    /// </summary>
    public float StartCameraShakeAt;
	/// <summary>
	/// Base values that UpdateCameraShake rescales every playing frame. Force is multiplied by heat
	/// and intensity is divided by it, so an intensity of 2 at heat 0.5 becomes 4.
	/// </summary>
	public Vector3 CameraShakeForce;
	public float ShakeIntensity;

    // RING REFERENCE
    public OrbitRing PlanetRing;
    public OrbitRing SatelliteRing;
	public CameraController CameraController;
    /// <summary>
    /// Target of the planet arrow, chosen by GetNearestPlanet. It stays null for the coroutine's
    /// first second, and during that time UpdateRadar fades the arrow out.
    /// </summary>
    private Transform RadarObject;

    // RADAR REFERENCE
    public GameObject PlanetIndicator;
    private UISprite PlanetIndicatorSprite;
    private GameObject StarGate;
    public GameObject ExitIndicator;
    private UISprite ExitIndicatorSprite;
    /// <summary>
    /// Filled once in Start from objects tagged "OrbitalObject". SortTargetsByDistance reorders
    /// this list in place, so index 0 holds the nearest object after each sort.
    /// </summary>
    private List<Transform> OrbitalObjects;
    private Camera RadarCamera;
    /// <summary>
    /// Viewport margin for both arrows. Positions are clamped to [clampBorderSize, 1 -
    /// clampBorderSize], so with the default 0.3 the arrows stay inside the middle 40% of each
    /// axis.
    /// </summary>
    public float clampBorderSize = 0.3f;
    /// <summary>
    /// Written by IsPlanetVisible to match its result. While it is true, GetNearestPlanet keeps the
    /// current RadarObject.
    /// </summary>
    private bool OffScreen;
    
	public UIPanel WindowsPannel;
	private GameObject PauseMenuGO;
	private GameObject GameFailMenuGO;
	private GameObject GameWinMenuGO;
	private GameObject TutorialMenuGO;
	private GameObject MissionObjectivesGO;

	public EasyJoystick Joystick;
	/// <summary>
	/// Cleared when a pause, unpause or replay starts, and set again inside tween completion
	/// callbacks, so a second request arriving mid-animation is ignored.
	/// </summary>
	private bool CanAct = true;

	/// <summary>
	/// Shared dim backdrop for every window. It is parked at y 2000 when hidden, moved to the
	/// origin and faded to alpha 0.8 when a window opens.
	/// </summary>
	private GameObject Overlay;
	private UISprite OverlaySprite;

    public GameObject PowerupGO;
    public UILabel PowerupNR;

	/// <summary>
	/// Playlist master volume saved by LevelFail and LevelWin. LevelWinReplay writes it back.
	/// </summary>
	private float volume;

    void Awake()
    {

    }

	// Use this for initialization
	void Start ()
	{
        // Scene objects are looked up by exact name. Overlay must exist, because its UISprite is
        // read on the next line.
        Overlay = GameObject.Find("PauseOverlay");
        OverlaySprite = Overlay.GetComponent<UISprite>();
		PauseMenuGO = GameObject.Find("PauseMenu");
		GameFailMenuGO = GameObject.Find("LevelFailedMenu");
		GameWinMenuGO = GameObject.Find("LevelWinMenu");
		TutorialMenuGO = GameObject.Find("SelectTutorialMenu");

        MissionObjectivesGO = GameObject.Find("MissionObjectivesMenu");

        // The UI camera turns clamped viewport points into arrow positions. The main camera
        // carries the CameraShake component.
        RadarCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        CameraShake = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>();
		// Starting values only. UpdateCameraShake overwrites both on every playing frame.
		CameraShake.ShakeForce = CameraShakeForce;
		CameraShake.ShakeIntensity = ShakeIntensity;

        OrbitalObjects = new List<Transform>();
        var ocObjs = new List<GameObject>(GameObject.FindGameObjectsWithTag("OrbitalObject"));
        for (int i = 0; i < ocObjs.Count(); i++)
        {
            OrbitalObjects.Add(ocObjs[i].transform);
        }

        StarGate = GameObject.FindGameObjectWithTag("StarGate");
        PlanetIndicatorSprite = PlanetIndicator.GetComponent<UISprite>();
        ExitIndicatorSprite = ExitIndicator.GetComponent<UISprite>();

        // Runs for as long as this component lives. The first target is chosen only after its
        // one-second wait.
        StartCoroutine("GetNearestPlanet");

        // The powerup badge is shown, with its count, only when GlobalController reports more than
        // zero powerups.
        if (Singleton<GlobalController>.Instance.PowerUps > 0)
        {
            PowerupGO.SetActive(true);
            PowerupNR.text = Singleton<GlobalController>.Instance.PowerUps.ToString();
        }
        else
        {
            PowerupGO.SetActive(false);
        }
	}

	// Update is called once per frame
	void Update ()
	{
		// The HUD updates only while a real player exists, the state is Playing, and the player is
		// neither on an orbit nor at the gate. Intro hides the arrows but leaves the shake
		// untouched; every other case also stops the shake.
		if (Singleton<GameController>.Instance.RealPlayer != null && Singleton<GameController>.Instance.GameState == GameState.Playing && Singleton<GameController>.Instance.RealPlayer.PlayerState != PlayerState.OnOrbit && Singleton<GameController>.Instance.RealPlayer.PlayerState != PlayerState.OnGate)
        {
            UpdateGUIElements();
            UpdateCameraShake();
		    UpdateRadar();
		}
		else if (Singleton<GameController>.Instance.GameState == GameState.Intro)
		{
            HideIndicator();
		}
		else
		{
		    CameraShake.StopShake();
            HideIndicator();
		}
	}

	void UpdateGUIElements()
	{
		// The counts are truncated toward zero for the labels, so 12.9 energy shows as "12".
		PlayerEnergy = (float)Singleton<GameController>.Instance.RealPlayer.EnergyPercentage;
        PlayerEnergyCount = (int)(float)Singleton<GameController>.Instance.RealPlayer.CurrentEnergy;
		EnergyLabel.text = PlayerEnergyCount.ToString();
		PlayerWarpEnergy = (float)Singleton<GameController>.Instance.RealPlayer.WarpEnergyPercentage;
        PlayerWarpEnergyCount = (int)(float)Singleton<GameController>.Instance.RealPlayer.CurrentWarpEnergy;
		WarpEnergyLabel.text = PlayerWarpEnergyCount.ToString();
		PlayerHeat = (float)Singleton<GameController>.Instance.RealPlayer.HeatPercentage;
		PlayerSpeed = (float)Singleton<GameController>.Instance.RealPlayer.SpeedPercentage;
		LevelProgress = (float)Singleton<MissionController>.Instance.LevelProgress;
	}

	void UpdateCameraShake()
	{
		// Example: with CameraShakeForce (1,1,0), ShakeIntensity 2 and heat 0.5, the force becomes
		// (0.5,0.5,0) and the intensity becomes 4.
		CameraShake.ShakeForce = CameraShakeForce * (float) Singleton<GameController>.Instance.RealPlayer.HeatPercentage;
		CameraShake.ShakeIntensity = ShakeIntensity/(float) Singleton<GameController>.Instance.RealPlayer.HeatPercentage;

		// StartShake is called only when the camera is not already shaking, and StopShake only
		// when it is, so neither call repeats every frame.
		if (CameraShake != null && PlayerHeat >= StartCameraShakeAt)
		{
			if (!CameraShake.IsShaking())
				CameraShake.StartShake();
		}
		else
		{
			if (CameraShake != null)
			{
				if (CameraShake.IsShaking())
					CameraShake.StopShake();
			}
		}
	}

    void UpdateRadar()
    {
        // The arrow fades in only when no orbital object lies within range and a target has been
        // chosen. Each frame, Lerp closes 4*deltaTime of the remaining alpha gap, which is about
        // 6.7% per frame at 60 fps.
        if (!IsPlanetVisible() && RadarObject != null)
        {
            var color1 = PlanetIndicatorSprite.color;
            color1.a = Mathf.Lerp(color1.a, 1, 4 * Time.deltaTime);
            PlanetIndicatorSprite.color = color1;

            // Calculate target position
            var targetPosition = Camera.main.WorldToViewportPoint(RadarObject.position);
            // WorldToViewportPoint returns a negative z for points behind the camera, and in that
            // case the whole vector is negated before clamping.
            if (targetPosition.z < 0)
                targetPosition = targetPosition * -1;

            // A z of 200 places the arrow 200 units in front of the UI camera. Example: a viewport
            // x of 1.4 with a border of 0.3 clamps to 0.7.
            targetPosition = new Vector3(Mathf.Clamp(targetPosition.x, clampBorderSize, 1 - clampBorderSize), Mathf.Clamp(targetPosition.y, clampBorderSize, 1 - clampBorderSize), 200);

            // Set position
            PlanetIndicator.transform.position = RadarCamera.ViewportToWorldPoint(targetPosition);

            // Calculate target rotation
            var lookRotation = (RadarObject.position - Singleton<GameController>.Instance.RealPlayer.PlayerTransform.position);
            lookRotation.Normalize();
            // Atan2 measures the angle from +x in the XY plane. A target straight above the
            // player, direction (0,1), gives 90, so the Z rotation ends up at 0.
            var angle = Mathf.Atan2(lookRotation.y, lookRotation.x) * Mathf.Rad2Deg;

            // Set rotation
            PlanetIndicator.transform.localRotation = Quaternion.Euler(0f, 0f, angle - 90);
        }
        else
        {
            var color1 = PlanetIndicatorSprite.color;
            color1.a = Mathf.Lerp(color1.a, 0, 4 * Time.deltaTime);
            PlanetIndicatorSprite.color = color1;
        }

        // The exit arrow appears only after GameComplete. CheckCollision hides it once the player
        // is within 31 units of the gate (radii 30 and 1).
        if (Singleton<GameController>.Instance.GameComplete && Singleton<GameController>.Instance.RealPlayer.PlayerState != PlayerState.OnOrbit && Singleton<GameController>.Instance.RealPlayer.PlayerState != PlayerState.OnGate)
        {
            if (CheckCollision(30f, StarGate.transform.position, 1f, Singleton<GameController>.Instance.RealPlayer.PlayerTransform.position))
            {
                var color2 = ExitIndicatorSprite.color;
                color2.a = Mathf.Lerp(color2.a, 0, 4 * Time.deltaTime);
                ExitIndicatorSprite.color = color2;
            }
            else
            {
                var color2 = ExitIndicatorSprite.color;
                color2.a = Mathf.Lerp(color2.a, 1, 4 * Time.deltaTime);
                ExitIndicatorSprite.color = color2;

                // Calculate target position
                var targetPosition = Camera.main.WorldToViewportPoint(StarGate.transform.position);
                if (targetPosition.z < 0)
                    targetPosition = targetPosition * -1;

                targetPosition = new Vector3(Mathf.Clamp(targetPosition.x, clampBorderSize, 1 - clampBorderSize), Mathf.Clamp(targetPosition.y, clampBorderSize, 1 - clampBorderSize), 200);

                // Set position
                ExitIndicator.transform.position = RadarCamera.ViewportToWorldPoint(targetPosition);

                // Calculate target rotation
                var lookRotation = (StarGate.transform.position - Singleton<GameController>.Instance.RealPlayer.PlayerTransform.position);
                lookRotation.Normalize();
                var angle = Mathf.Atan2(lookRotation.y, lookRotation.x) * Mathf.Rad2Deg;

                // Set rotation
                ExitIndicator.transform.localRotation = Quaternion.Euler(0f, 0f, angle - 90);
            }
        }
        else
        {
            // Outside the exit-arrow condition the alpha is set to 0 at once, with no fade.
            var color2 = ExitIndicatorSprite.color;
            color2.a = 0;
            ExitIndicatorSprite.color = color2;
        }
    }

    /// <summary>
    /// Sets both arrows' alpha to 0 instantly. Update calls this in the Intro state and every other
    /// non-flying state.
    /// </summary>
    void HideIndicator()
    {
        var color1 = PlanetIndicatorSprite.color;
        color1.a = 0;
        PlanetIndicatorSprite.color = color1;
        var color2 = ExitIndicatorSprite.color;
        color2.a = 0;
        ExitIndicatorSprite.color = color2;
    }

    /// <summary>
    /// Returns true when any orbital object is within 20.1 units of the player (radii 0.1 and
    /// 20.0). An empty list returns false.
    /// </summary>
    bool IsPlanetVisible()
    {
        for (int i = 0; i < OrbitalObjects.Count; i++)
        {
            if (CheckCollision(0.1f, Singleton<GameController>.Instance.RealPlayer.PlayerTransform.position, 20.0f, OrbitalObjects[i].position))
            {
                OffScreen = true;
                return true;
            }
        }

        OffScreen = false;
        return false;
    }

    public IEnumerator GetNearestPlanet()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            // Re-targets only when OffScreen is false, the state is Playing and the player is not
            // on an orbit. Otherwise the previous RadarObject is kept.
            if (!OffScreen && Singleton<GameController>.Instance.GameState == GameState.Playing && Singleton<GameController>.Instance.RealPlayer.PlayerState != PlayerState.OnOrbit)
            {
                SortTargetsByDistance(Singleton<GameController>.Instance.RealPlayer.PlayerTransform, OrbitalObjects);
                RadarObject = OrbitalObjects[0];
            }
        }
    }

    /// <summary>
    /// Compares squared distances, which keeps the ordering without taking square roots. List.Sort
    /// is not stable, so objects at equal distance can swap places.
    /// </summary>
    void SortTargetsByDistance(Transform from, List<Transform> toObjects)
    {
        toObjects.Sort(
             (Transform unit1, Transform unit2) =>
             {
                 Vector3 offset = from.position - unit1.position;
                 var sqrLen = offset.sqrMagnitude;
                 return sqrLen.CompareTo((from.position - unit2.position).sqrMagnitude);
             }
         );
    }

	/// <summary>
	/// Sets the persistent score label and pushes the short-lived flash text to the "ScoreFlash"
	/// manager. The overload below also passes a colour.
	/// </summary>
	public void ReportScore(string Score, string UiScore)
	{
		ScoreLabel.text = Score;
		ScoreFlashManager.Get("ScoreFlash").PushLocal(UiScore);
	}

    public void ReportScore(string Score, string UiScore, Color UiColor)
    {
        ScoreLabel.text = Score;
        ScoreFlashManager.Get("ScoreFlash").PushLocal(UiScore, UiColor);
    }

    /// <summary>
    /// Bonuses and alerts go to their own flash managers, "BonusFlash" and "IntroFlash", and leave
    /// ScoreLabel unchanged.
    /// </summary>
    public void ReportBonus(string UiScore, Color UiColor)
    {
        ScoreFlashManager.Get("BonusFlash").PushLocal(UiScore, UiColor);
    }

	public void ReportAlert(string UiScore, Color UiColor)
	{
		ScoreFlashManager.Get("IntroFlash").PushLocal(UiScore, UiColor);
	}

	/// <summary>
	/// The input handlers below forward directly to the current RealPlayer and hold no state of
	/// their own.
	/// </summary>
	public void BoostingOn()
	{
        Singleton<GameController>.Instance.RealPlayer.BoostingOn();
	}

	public void BoostingOff()
	{
        Singleton<GameController>.Instance.RealPlayer.BoostingOff();
	}

	public void TimewarpOn()
	{
        Singleton<GameController>.Instance.RealPlayer.TimewarpOn();
	}

	public void TimewarpOff()
	{
        Singleton<GameController>.Instance.RealPlayer.TimewarpOff();
	}

	public void WeaponFireOn()
	{
        Singleton<GameController>.Instance.RealPlayer.WeaponFireOn();
	}

	public void WeaponFireOff()
	{
        Singleton<GameController>.Instance.RealPlayer.WeaponFireOff();
	}

    /// <summary>
    /// Sets Paused and timeScale 0 immediately. CanAct becomes true again only after
    /// ShowPauseMenu's fade and slide finish, about one second of real time later.
    /// </summary>
    public void PauseGame()
    {
        if (CanAct)
        {
            PlaylistController.InstanceByName("PlaylistController").PausePlaylist();
            CanAct = false;
            Singleton<GameController>.Instance.GameState = GameState.Paused;
            Time.timeScale = 0f;
            ShowPauseMenu();
        }
    }

    /// <summary>
    /// Restores timeScale at once and then replays. The tween chain in HidePauseMenu later sets
    /// GameState to Playing and CanAct to true, after ReplayGame has already run.
    /// </summary>
    public void MenuReplay()
    {
        if (CanAct)
        {
            PlaylistController.InstanceByName("PlaylistController").ResumePlaylist();
            CanAct = false;
            HidePauseMenu();
            Time.timeScale = 1f;
            Singleton<GameController>.Instance.ReplayGame();
            // The star gate and the camera are reset alongside GameController.ReplayGame, so a
            // replay starts from their initial state.
            StarGate.GetComponent<SpaceGate>().Init();
			this.CameraController.ResetCamera();
        }
    }

    /// <summary>
    /// Like PauseGame, this checks CanAct, so it is ignored while the pause menu is still sliding
    /// in or out.
    /// </summary>
    public void UnpauseGame()
    {
        if (CanAct)
        {
            // timeScale stays 0 here. HidePauseMenu's final callback restores it to 1 and sets
            // Playing.
            CanAct = false;
            HidePauseMenu();
            PlaylistController.InstanceByName("PlaylistController").ResumePlaylist();
        }
    }

	void ShowPauseMenu()
	{
		// Fades the joystick and window panel out over one second while the overlay fades in.
		HideUi(1);

		Overlay.transform.localPosition = Vector3.zero;

		// The colour is captured once, so the tween changes only its alpha.
		var animColor = OverlaySprite.color;
		LeanTween.value(gameObject, delegate(float alpha) 
		{
			animColor.a = alpha;
			OverlaySprite.color = animColor;
		}, 0.0f, 0.8f, 0.5f)
			.setEase(LeanTweenType.easeInSine)
			.setUseEstimatedTime(true)
			.setOnComplete(delegate()
            {
				// The menu moves relative to its current position, so show and hide calls must
				// alternate. Two shows in a row would leave it 2000 units lower.
				var animOffScreen = PauseMenuGO.transform.localPosition + new Vector3(0, -1000, 0);
				LeanTween.moveLocal(PauseMenuGO, animOffScreen, 0.5f)
					.setEase(LeanTweenType.easeInOutCubic)
					.setUseEstimatedTime(true)
					.setOnComplete(delegate() { CanAct = true; });
			});
	}

	/// <summary>
	/// Runs the reverse of ShowPauseMenu: slide the menu up, fade the overlay out, park it, then
	/// resume time, set Playing and release CanAct.
	/// </summary>
	void HidePauseMenu()
	{
		ShowUi(0.5f);

		var animOffScreen = PauseMenuGO.transform.localPosition + new Vector3(0, 1000, 0);
		LeanTween.moveLocal(PauseMenuGO, animOffScreen, 0.5f)
			.setEase(LeanTweenType.easeInOutCubic)
			.setUseEstimatedTime(true)
			.setOnComplete(delegate()
			{
				var animColor = OverlaySprite.color;
				LeanTween.value(gameObject, delegate(float alpha)
                    {
					animColor.a = alpha; OverlaySprite.color = animColor;
                    }, 0.8f, 0.0f, 0.5f)
				.setEase(LeanTweenType.easeInSine)
				.setUseEstimatedTime(true)
				.setOnComplete(delegate()
				{
					Overlay.transform.localPosition = new Vector3(0, 2000f, 0);
					Time.timeScale = 1f ;
					Singleton<GameController>.Instance.GameState = GameState.Playing;
					CanAct = true;
			});
			});
	}

	public void LevelFail()
	{
		// The volume is saved before the playlists stop, so it can be written back later.
		volume = MasterAudio.PlaylistMasterVolume;
		MasterAudio.StopAllPlaylists();
		MasterAudio.PlaySoundAndForget("FailScreen");

		// CanAct stays false until ShowLevelFailMenu's delayed sequence has started the menu
		// slide.
		CanAct = false;
		ShowLevelFailMenu();

		GA.API.Design.NewEvent("LevelFail");
	}

	public void LevelFailReplay()
	{
		if (CanAct)
		{
			CanAct = false;
			HideLevelFailMenu();
			Singleton<GameController>.Instance.ReplayGame();
			StarGate.GetComponent<SpaceGate>().Init();
			this.CameraController.ResetCamera();
			MasterAudio.StopAllOfSound("FailScreen");
            PlaylistController.InstanceByName("PlaylistController").PlayRandomSong();

			GA.API.Design.NewEvent("FailReplay");
		}
	}

	void ShowLevelFailMenu()
	{
		HideUi(1);

		// After a 3-second delayedCall, sets Paused, shows the overlay and slides the fail menu
		// in. CanAct is released as soon as the slide begins, not when it ends.
		LeanTween.delayedCall(3f, delegate()
		{
			Singleton<GameController>.Instance.GameState = GameState.Paused;
			Overlay.transform.localPosition = Vector3.zero;
			var animColor = OverlaySprite.color;
			LeanTween.value(gameObject, delegate(float alpha)
			{
				animColor.a = alpha; OverlaySprite.color = animColor;
			}, 0.0f, 0.8f, 0.5f)
				.setEase(LeanTweenType.easeInSine)
				.setUseEstimatedTime(true)
				.setOnComplete(delegate()
				{
					var animOffScreen = GameFailMenuGO.transform.localPosition + new Vector3(0, -1000, 0);
					LeanTween.moveLocal(GameFailMenuGO, animOffScreen, 0.5f)
						.setEase(LeanTweenType.easeInOutCubic)
						.setUseEstimatedTime(true);
					CanAct = true;
				});
		});
	}

	/// <summary>
	/// Mirrors HideLevelFailMenu's show sequence but leaves GameState unchanged; the caller's
	/// ReplayGame handles that.
	/// </summary>
	void HideLevelFailMenu()
	{
		ShowUi(0.5f);

		var animOffScreen = GameFailMenuGO.transform.localPosition + new Vector3(0, 1000, 0);
		LeanTween.moveLocal(GameFailMenuGO, animOffScreen, 0.5f)
			.setEase(LeanTweenType.easeInOutCubic)
			.setUseEstimatedTime(true)
			.setOnComplete(delegate()
			{
				var animColor = OverlaySprite.color;
				LeanTween.value(gameObject, delegate(float alpha)
				{
				animColor.a = alpha; OverlaySprite.color = animColor;
				}, 0.8f, 0.0f, 0.5f)
					.setEase(LeanTweenType.easeInSine)
					.setUseEstimatedTime(true)
					.setOnComplete(delegate()
					{
						Overlay.transform.localPosition = new Vector3(0, 2000f, 0);
						Time.timeScale = 1f;
						CanAct = true;
					});
			});
	}

	public void LevelWin()
	{
		volume = MasterAudio.PlaylistMasterVolume;
        // Fades all playlists to silence over one second instead of stopping them the way
        // LevelFail does.
        MasterAudio.FadeAllPlaylistsToVolume(0f, 1f);
        
		HideUi(0.5f);
		CanAct = false;
		
		var winScreen = GameWinMenuGO.GetComponent<WinScreen>();

		// The stored best score is read before AddWinBonus runs, so the comparison below uses the
		// best score from before this win.
		ObscuredInt levelBestScore = Singleton<GlobalController>.Instance.Player.GetLevelBestScore(Singleton<GlobalController>.Instance.SelectedZone.ZoneId,
			Singleton<GlobalController>.Instance.SelectedLevel.NodeId);

		// The custom format groups digits in threes with spaces, and Trim strips the leading
		// literal spaces: 1234567 becomes "1 234 567". A score of 0 produces an empty string.
		winScreen.ScoreNr.text = Singleton<GameController>.Instance.GameScore.ToString("### ### ### ###").Trim();
		winScreen.ScoreTitle.text = "SCORE";

		ObscuredBool newHighScore = Singleton<GameController>.Instance.GameScore > levelBestScore;

		if (newHighScore)
		{
			winScreen.ScoreTitle.text = "NEW HIGH SCORE";
			// A new high score pays credits plus ceil(credits * BonusMultiplier): 100 credits at
			// 0.25 gives 125. Otherwise the same total is halved and rounded up: ceil(125 / 2) =
			// 63. Experience follows the same rule.
			winScreen.CreditsNr.text = (Singleton<GlobalController>.Instance.SelectedLevel.Credits + Mathf.CeilToInt(Singleton<GlobalController>.Instance.SelectedLevel.Credits * Singleton<GlobalController>.Instance.Player.BonusMultiplier)).ToString("### ### ### ###").Trim(); ;
			winScreen.ExpNr.text = (Singleton<GlobalController>.Instance.SelectedLevel.Exp + Mathf.CeilToInt(Singleton<GlobalController>.Instance.SelectedLevel.Exp * Singleton<GlobalController>.Instance.Player.BonusMultiplier)).ToString("### ### ### ###").Trim(); ;
		}
		else
		{
			winScreen.CreditsNr.text = Mathf.CeilToInt((Singleton<GlobalController>.Instance.SelectedLevel.Credits + Singleton<GlobalController>.Instance.SelectedLevel.Credits * Singleton<GlobalController>.Instance.Player.BonusMultiplier)/2f).ToString("### ### ### ###").Trim();
			winScreen.ExpNr.text = Mathf.CeilToInt((Singleton<GlobalController>.Instance.SelectedLevel.Exp + Singleton<GlobalController>.Instance.SelectedLevel.Exp * Singleton<GlobalController>.Instance.Player.BonusMultiplier)/2f).ToString("### ### ### ###").Trim();
		}

		Singleton<GlobalController>.Instance.AddWinBonus(Singleton<GameController>.Instance.GameScore, newHighScore);

		// Both delayed calls use the same 4-second delay, so the win music starts together with
		// the overlay and menu.
		LeanTween.delayedCall(4.0f, delegate ()
		{
			MasterAudio.PlaySound3DAndForget("WinscreenBG", transform);
		});

		LeanTween.delayedCall(4.0f, delegate()
		{
			Singleton<GameController>.Instance.GameState = GameState.Paused;
			Overlay.transform.localPosition = Vector3.zero;

			var animColor = OverlaySprite.color;
			LeanTween.value(gameObject, delegate (float alpha)
			{
				animColor.a = alpha;
				OverlaySprite.color = animColor;
			}, 0.0f, 0.8f, 0.5f)
				.setEase(LeanTweenType.easeInSine)
				.setUseEstimatedTime(true)
				.setOnComplete(delegate()
				{
					var animOffScreen = GameWinMenuGO.transform.localPosition + new Vector3(0, -1000, 0);
					LeanTween.moveLocal(GameWinMenuGO, animOffScreen, 0.5f)
						.setEase(LeanTweenType.easeInOutCubic)
						.setUseEstimatedTime(true);
					CanAct = true;
				});
		});

	    GA.API.Design.NewEvent("LevelWin");
	}

	/// <summary>
	/// Restores the volume saved in LevelWin before FadeToVolume(1f, 1f) and a random song, which
	/// undoes the fade to zero.
	/// </summary>
	public void LevelWinReplay()
	{
		if (CanAct)
		{
			CanAct = false;
			HideLevelWinMenu();
			Singleton<GameController>.Instance.ReplayGame();
			StarGate.GetComponent<SpaceGate>().Init();
			this.CameraController.ResetCamera();
			MasterAudio.StopSoundGroupOfTransform(this.transform, "WinscreenBG");
            MasterAudio.PlaylistMasterVolume = volume;
            PlaylistController.InstanceByName("PlaylistController").FadeToVolume(1f, 1f);
            PlaylistController.InstanceByName("PlaylistController").PlayRandomSong();

			GA.API.Design.NewEvent("WinReplay");
		}
	}

	void HideLevelWinMenu()
	{
		MasterAudio.StopSoundGroupOfTransform(this.transform, "WinscreenBG");

		ShowUi(0.5f);

		var animOffScreen = GameWinMenuGO.transform.localPosition + new Vector3(0, 1000, 0);
		LeanTween.moveLocal(GameWinMenuGO, animOffScreen, 0.5f)
			.setEase(LeanTweenType.easeInOutCubic)
			.setUseEstimatedTime(true)
			.setOnComplete(delegate()
			{
				var animColor = OverlaySprite.color;
				LeanTween.value(gameObject, delegate(float alpha)
				{
					animColor.a = alpha; OverlaySprite.color = animColor;
				}, 0.8f, 0.0f , 0.5f)
					.setEase(LeanTweenType.easeInSine)
					.setUseEstimatedTime(true)
					.setOnComplete(delegate()
					{
						Overlay.transform.localPosition = new Vector3(0, 2000f, 0);
						Time.timeScale = 1f;
						CanAct = true;
					});
			});
	}

	/// <summary>
	/// Hides the tutorial selection window before TutorialManager takes over. CancelTutorial shows
	/// the mission objectives in its place.
	/// </summary>
	public void StartTutorial()
	{
		HideTutorialReplay();
		Singleton<TutorialManager>.Instance.StartTutorial();
	}

	public void CancelTutorial()
	{
		HideTutorialReplay();
		ShowMissionObjectives();
	}

	/// <summary>
	/// Unlike the pause, fail and win windows, neither the tutorial nor the objective windows check
	/// or change CanAct.
	/// </summary>
	public void ShowTutorialReplay()
	{
		Overlay.transform.localPosition = Vector3.zero;

		var animColor = OverlaySprite.color;
		LeanTween.value(gameObject, delegate (float alpha)
		{
			animColor.a = alpha;
			OverlaySprite.color = animColor;
		}, 0.0f, 0.8f, 0.5f)
			.setEase(LeanTweenType.easeInSine)
			.setUseEstimatedTime(true)
			.setOnComplete(delegate()
			{
				var animOffScreen = TutorialMenuGO.transform.localPosition + new Vector3(0, -1000, 0);
				LeanTween.moveLocal(TutorialMenuGO, animOffScreen, 0.5f)
					.setEase(LeanTweenType.easeInOutCubic)
					.setUseEstimatedTime(true);
			});
	}

	void HideTutorialReplay()
	{
		var animOffScreen = TutorialMenuGO.transform.localPosition + new Vector3(0, 1000, 0);
		LeanTween.moveLocal(TutorialMenuGO, animOffScreen, 0.5f)
			.setEase(LeanTweenType.easeInOutCubic)
			.setUseEstimatedTime(true)
			.setOnComplete(delegate()
			{
				var animColor = OverlaySprite.color;
				LeanTween.value(gameObject, delegate(float alpha)
				{
					animColor.a = alpha; OverlaySprite.color = animColor;
				}, 0.8f, 0.0f, 0.5f)
					.setEase(LeanTweenType.easeInSine)
					.setUseEstimatedTime(true)
					.setOnComplete(delegate()
					{
						Overlay.transform.localPosition = new Vector3(0, 2000f, 0);
						// Resets timeScale even though ShowTutorialReplay never set it to 0.
						Time.timeScale = 1f;
					});
			});
	}

    public void ShowMissionObjectives()
    {
        MasterAudio.PlaySoundAndForget("Inwarp");
        ShowMissionObjectivesW();
    }

    /// <summary>
    /// GameState switches to Intro at once while the window is still sliding away, and Update then
    /// keeps the arrows hidden.
    /// </summary>
    public void HideMissionObjectives()
    {
        HideMissionObjectivesW();
        Singleton<GameController>.Instance.GameState = GameState.Intro;
    }

    public void ShowMissionObjectivesW()
    {
        Overlay.transform.localPosition = Vector3.zero;

        var animColor = OverlaySprite.color;
        LeanTween.value(gameObject, delegate(float alpha)
        {
            animColor.a = alpha;
            OverlaySprite.color = animColor;
        }, 0.0f, 0.8f, 0.5f)
            .setEase(LeanTweenType.easeInSine)
            .setUseEstimatedTime(true)
            .setOnComplete(delegate()
            {
                var animOffScreen = MissionObjectivesGO.transform.localPosition + new Vector3(0, -1000, 0);
                LeanTween.moveLocal(MissionObjectivesGO, animOffScreen, 0.5f)
                    .setEase(LeanTweenType.easeInOutCubic)
                    .setUseEstimatedTime(true);
            });
    }

    void HideMissionObjectivesW()
    {
        var animOffScreen = MissionObjectivesGO.transform.localPosition + new Vector3(0, 1000, 0);
        LeanTween.moveLocal(MissionObjectivesGO, animOffScreen, 0.5f)
            .setEase(LeanTweenType.easeInOutCubic)
            .setUseEstimatedTime(true)
            .setOnComplete(delegate()
            {
                var animColor = OverlaySprite.color;
                LeanTween.value(gameObject, delegate(float alpha)
                {
                    animColor.a = alpha;
                    OverlaySprite.color = animColor;
                }, 0.8f, 0.0f, 0.5f)
                    .setEase(LeanTweenType.easeInSine)
                    .setUseEstimatedTime(true)
                    .setOnComplete(delegate()
                    {
                        Overlay.transform.localPosition = new Vector3(0, 2000f, 0);
                        Time.timeScale = 1f;
                    });
            });
    }

	/// <summary>
	/// timeScale is restored because a pause leaves it at 0. The target scene is stored in
	/// LevelToLoad and the "Loading" scene is opened.
	/// </summary>
	public void GoToMenu()
	{
		Singleton<GlobalController>.Instance.LevelToLoad = "Menu";
		Time.timeScale = 1f;
		Application.LoadLevel("Loading");
	}

	/// <summary>
	/// Tests sphere overlap by comparing squared distance with the squared sum of the radii. The
	/// comparison is strict, so spheres that only touch do not count: radii 30 and 1 at distance 31
	/// give 961 &lt; 961, which is false.
	/// </summary>
	public bool CheckCollision(float radiusA, Vector3 OriginA, float RadiusB, Vector3 OriginB)
	{
		var distance = OriginA - OriginB;
		var sqrRadius = (radiusA + RadiusB) * (radiusA + RadiusB);
		var sqrLen = distance.sqrMagnitude;

		return Mathf.Abs(sqrLen) < Mathf.Abs(sqrRadius);
	}

    /// <summary>
    /// Sets the panel and joystick alpha to 0 in the same call, with no tween.
    /// </summary>
    public void HideUiImmediate()
    {
        WindowsPannel.alpha = 0;

        Color jd = Joystick.areaColor;
        Color jd2 = Joystick.touchColor;

        jd.a = 0f;
        jd2.a = 0f;

        Joystick.areaColor = jd;
        Joystick.touchColor = jd2;
    }

	/// <summary>
	/// Always tweens alpha from 1 to 0, whatever the current alpha is. The joystick colours are
	/// captured once, so only their alpha changes. ShowUi runs the same tween from 0 to 1.
	/// </summary>
	public void HideUi(float InTime)
	{
        var JAreaColor = Joystick.areaColor;
        var JTouchColor = Joystick.touchColor;

		LeanTween.value(gameObject, delegate (float alpha)
		{
			JAreaColor.a = alpha;
			JTouchColor.a = alpha;

            Joystick.areaColor = JAreaColor;
            Joystick.touchColor = JTouchColor;

			WindowsPannel.alpha = alpha;
		}, 1.0f, 0.0f, InTime)
			.setEase(LeanTweenType.linear)
			.setUseEstimatedTime(true);
	}

	public void ShowUi(float InTime)
	{
        var JAreaColor = Joystick.areaColor;
        var JTouchColor = Joystick.touchColor;

		LeanTween.value(gameObject, delegate (float alpha)
		{
			JAreaColor.a = alpha;
			JTouchColor.a = alpha;

            Joystick.areaColor = JAreaColor;
            Joystick.touchColor = JTouchColor;

			WindowsPannel.alpha = alpha;
		}, 0f, 1.0f, InTime)
			.setEase(LeanTweenType.linear)
			.setUseEstimatedTime(true);
	}

	/// <summary>
	/// Each call flips the mixer mute state. MuteMusic below toggles the playlist mute in the same
	/// way.
	/// </summary>
	public void MuteSFX()
	{
		MasterAudio.MixerMuted = !MasterAudio.MixerMuted;
	}

	public void MuteMusic()
	{
        MasterAudio.ToggleMutePlaylist();
	}
}
