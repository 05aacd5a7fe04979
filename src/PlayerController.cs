/*
 * Drives the player ship each frame: keyboard and on-screen joystick input become
 * joystickX/joystickY, the ship is steered and moved along its local up axis, and heat, energy,
 * warp energy and the shield are kept up to date, along with the percentages the HUD reads. Update
 * runs the full chain only while the GameController reports Playing and the player is not Dead,
 * and runs movement alone during the Intro. PlayerState picks the branch in nearly every step:
 * FreeRoam flies and spends energy, OnOrbit recharges and waits for input that switches it to
 * LeaveOrbit, and Dead or OnGate stop movement. Collisions, mines and lasers report penalties to
 * the GameController, knock the ship back and flash the force field. SetModel must choose a ship
 * model before firing, dying or reaching the gate, because those steps call into ActiveModel.
 */
using UnityEngine;
using PigeonCoopToolkit.Utillities;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
	#region Public/Private Field
	/// <summary>
	/// Frame time with slow motion divided back out, so warp drain and the slow-motion easing run
	/// at real-time speed.
	/// </summary>
	public ObscuredFloat UnscaledDT { get; set; }

	/// <summary>
	/// Main mode switch; Update, PlayerInput, PlayerMovement, the meters and collisions all branch
	/// on it.
	/// </summary>
	public PlayerState PlayerState;
	/// <summary>
	/// Cleared on reset and set to the gate on arrival; EnergyUpdate only recharges on orbit while
	/// it is non-null.
	/// </summary>
	public GameObject OrbitNodeGO;
	ObscuredFloat FreeRotation;
	/// <summary>
	/// True from TimewarpOn until TimewarpOff; UpdateSlomo eases time, turning, audio pitch and
	/// grid brightness toward slow-motion targets while it is set.
	/// </summary>
	public bool TimeWarpMode;
	//Cached transform from gameobject
	public Transform PlayerTransform { get; set; }
	GameObject PlayerVisualGO;
	public PlayerMovementState PlayerMovementState;

	public ObscuredFloat StartingSpeed;
	public ObscuredFloat MaxSpeed;
	public ObscuredFloat MinSpeed;
	/// <summary>
	/// velocity.y divided by MaxSpeed; BoostingOn compares it against BoostCap.
	/// </summary>
	public ObscuredFloat SpeedPercentage;
	bool Boosting;

	public ObscuredFloat CurrentHeat;
	public ObscuredFloat HeatPercentage;

	public SgtEllipticalStarfield StarsBoost;
	public Thruster Thruster;

	//Energy vars
	public ObscuredFloat CurrentEnergy;
	public ObscuredFloat MaxEnergy;
	public ObscuredFloat EnergyPercentage;
	public ObscuredFloat CurrentWarpEnergy;
	public ObscuredFloat MaxWarpEnergy;
	public ObscuredFloat WarpEnergyPercentage;

	bool Decelerate;

	/// <summary>
	/// Normal turning speed, copied in Start so UpdateSlomo can ease TurningSpeed back to it after
	/// slow motion.
	/// </summary>
	ObscuredFloat CachedTurningSpeed;
	public ObscuredFloat TurningSpeed;

	/// <summary>
	/// Steering input in the range -1..1, written by the keyboard code and the joystick events;
	/// both zero means no steering.
	/// </summary>
	ObscuredFloat joystickX;
	ObscuredFloat joystickY;
	/// <summary>
	/// Latch that lets the "Turn" sound start once per turn; cleared when a turn begins and set
	/// again when the ship flies straight.
	/// </summary>
	bool PlayTurning;

	//TimewarpField
	GameObject DirectionLine;
	public GameObject SpaceTimeGrid;
	SgtSpacetime SpaceTime;
	public PigeonCoopToolkit.Effects.Trails.Trail PlayerTrail;
	public ParticleSystem PlayerRadar;

	//Ship models
	public ShipUIModel R1;
	public ShipUIModel R2;
	public ShipUIModel R3;
	public ShipUIModel R4;
	public ShipUIModel R5;
	public ShipUIModel R6;

	/// <summary>
	/// Only assigned in SetModel; stays null until that call picks a valid ship id.
	/// </summary>
	ShipUIModel ActiveModel;

	public GameObject RadarCircle;
	public GameObject RadarCone;

	List<SoundGroupVariation> SoundGroupVariations;

	public GameObject ForceFieldGO;
	LTDescr ForceFieldAnim;
	public Forcefield_Mobile ForceField;
	ObscuredFloat FireSpeed;

	public GameObject WarpIn;


	bool IsFiring;
	ObscuredFloat WeaponEnergyConsume;

	public PlayerOrbitManager PlayerOrbitManager { get; set; }

	/// <summary>
	/// Boosting is refused once SpeedPercentage goes above this, i.e. above MaxSpeed.
	/// </summary>
	ObscuredFloat BoostCap = 1.0f;
	ObscuredFloat BoostHeatUp = 30.0f;
	ObscuredFloat BoostingSpeedModifier = 3.0f;
	ObscuredFloat MaxHeat = 100.0f;
	ObscuredFloat HeatLoss = 6.0f;
	public ObscuredFloat EnergyMovementCost = 8.0f;
	ObscuredFloat EnergyGatherModifier = 1.0f;
	ObscuredFloat EnergyGatherBonus = 0.3f;
	ObscuredFloat WarpEnergyCost = 0.1f;
	ObscuredFloat DragFactor = 1.0f;
	ObscuredFloat DecelerateModifier = 2.0f;
	public ObscuredFloat TurningSpeedSlowmo = 4.0f;
	ObscuredFloat SlowmoTimer = 3.0f;
	ObscuredFloat SlowmoScaleFactor = 0.1f;
	/// <summary>
	/// Seconds left before the weapon may fire again; it counts down in Update and the weapon fires
	/// only when it sits at exactly 0.
	/// </summary>
	ObscuredFloat cFireInterval = 0f;
	/// <summary>
	/// Only the y component is changed; Translate uses local space, so y is speed along the ship's
	/// own up axis.
	/// </summary>
	public ObscuredVector3 velocity = Vector3.zero;
	/// <summary>
	/// Percentage bonus on top of the base orbit recharge in EnergyUpdate.
	/// </summary>
	public float OrbitRechargeSpeed { get; set; }
	Vector3 _prevPosition;
	/// <summary>
	/// World-space velocity measured from the change in position, not from velocity.
	/// </summary>
	public Vector3 PVelocity { get; set;}
	#endregion

	#region Public/Private Methods

	#region Monobehaviour Methods
	void Awake()
	{
		//Caching components and variable, default startspeed
		PlayerTransform = transform;
		// Caching these here lets Start, Update and the shield and warp methods use them without
		// lookups.
		SpaceTime = SpaceTimeGrid.GetComponent<SgtSpacetime>();
		PlayerOrbitManager = GetComponent<PlayerOrbitManager>();
		ForceField = ForceFieldGO.GetComponent<Forcefield_Mobile>();
		PVelocity = _prevPosition = Vector3.zero;
	}

	void Start()
	{
		PlayPlayerSounds();

		// Initial speed along the ship's up axis.
		velocity.y = StartingSpeed;
		CachedTurningSpeed = TurningSpeed;

		PlayerVisualGO = GameObject.Find("RocketVisual");
		DirectionLine = GameObject.Find("DirectionLine");

		//Set radar range
		var RadarRange = (Singleton<GlobalController>.Instance.SelectedShip.GetShipStats()[ShipSkillBonusType.Radar]) / 100f;
		RadarRange -= 1f;
		RadarCircle.GetComponent<BuildCircleMesh>().innerRadius = RadarRange;
		RadarCone.transform.localScale = Vector3.one * RadarRange;
		// Cone is scaled to the range and shifted forward by half of it, e.g. range 2 puts it at y
		// = 1.
		RadarCone.transform.localPosition = new Vector3(0, RadarRange / 2f, 0);

	}

	void Update()
	{
		// Measured every frame in any game state, before anything below moves the ship.
		PVelocity = (PlayerTransform.position - _prevPosition) / Time.deltaTime;
		_prevPosition = PlayerTransform.position;

		if (Singleton<GameController>.Instance.GameState == GameState.Playing)
		{

			if (PlayerState != PlayerState.Dead)
			{
				// Unscaled time must be refreshed before UpdateSlomo, which eases with it.
				UpdateUnscaledDeltaTime();
				UpdateSlomo();
				UpdateShield();

				if (PlayerState != PlayerState.Dead)
				{
					HeatUpdate();
					EnergyUpdate();
					WarpEnergyUpdate();
					PlayerInput();
					PlayerMovement();
				}
				else
				{
					//If player die do not keep slomo on
					Time.timeScale = 1.0f;

					//And disable boosting 1/3 of boost is going to waste
					Boosting = false;
					CurrentHeat = 0;
				}


				//Update cooldown for weaponfire
				cFireInterval -= Time.deltaTime;
				cFireInterval = Mathf.Clamp(cFireInterval, 0, 999);

				UpdateWeaponFire();
			}
		}

		// During the intro only movement runs: no input, meters, weapon or shield updates.
		if (Singleton<GameController>.Instance.GameState == GameState.Intro)
		{
			PlayerMovement();
		}
	}

	void LateUpdate()
	{
		// The radar circle and cone are shown only while flying freely in an active game.
		if (this.PlayerState == PlayerState.FreeRoam && Singleton<GameController>.Instance.GameState == GameState.Playing)
		{
			RadarCircle.SetActive(true);
			RadarCone.SetActive(true);
		}
		else
		{
			RadarCircle.SetActive(false);
			RadarCone.SetActive(false);
		}
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable and OnDestroy keeps a disabled or destroyed
	/// player from getting joystick callbacks.
	/// </summary>
	void OnEnable()
	{
		EasyJoystick.On_JoystickMove += OnJoystickMove;
		EasyJoystick.On_JoystickMoveEnd += OnJoystickStopMove;
	}

	void OnDisable()
	{
		EasyJoystick.On_JoystickMove -= OnJoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= OnJoystickStopMove;
	}

	void OnDestroy()
	{
		EasyJoystick.On_JoystickMove -= OnJoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= OnJoystickStopMove;
	}
	#endregion

	#region Input And Movement

	void PlayerInput()
	{
		// Holding Z keeps time warp on; releasing it turns warp off.
		if (Input.GetKeyDown(KeyCode.Z))
		{
			this.TimewarpOn();
		}

		if (Input.GetKeyUp(KeyCode.Z))
		{
			this.TimewarpOff();
		}

		switch (PlayerState)
		{
			case PlayerState.FreeRoam:
				// W/S are read every frame while held, but A/D only on press; releasing any key
				// zeroes its axis.
				if (Input.GetKey(KeyCode.W))
				{
					joystickY = 1f;
				}

				if (Input.GetKeyUp(KeyCode.W))
				{
					joystickY = 0f;
				}

				if (Input.GetKey(KeyCode.S))
				{
					joystickY = -1f;
				}

				if (Input.GetKeyUp(KeyCode.S))
				{
					joystickY = 0f;
				}

				if (Input.GetKeyDown(KeyCode.D))
				{
					// D gives -1 and A gives +1 because PlayerMovement turns positive X to the
					// left (Atan2(1, 0) = 90 degrees).
					joystickX = -1f;
				}

				if (Input.GetKeyUp(KeyCode.D))
				{
					joystickX = 0f;
				}

				if (Input.GetKeyDown(KeyCode.A))
				{
					joystickX = 1f;
				}

				if (Input.GetKeyUp(KeyCode.A))
				{
					joystickX = 0f;
				}

				if (Input.GetKeyDown(KeyCode.Space))
				{
					WeaponFireOn();
				}

				if (Input.GetKeyUp(KeyCode.Space))
				{
					WeaponFireOff();
				}
				break;

			case PlayerState.OnOrbit:
				// On orbit, W only switches to LeaveOrbit; the orbit code elsewhere does the
				// actual launch.
				if (Input.GetKeyDown(KeyCode.W))
				{
					PlayerState = PlayerState.LeaveOrbit;
				}
				break;
		}



	}

	void PlayerMovement()
	{

		switch (PlayerState)
		{
			case PlayerState.FreeRoam:
				if (joystickX != 0 || joystickY != 0)
				{
					// Angle of the stick from straight up, e.g. x = 1, y = 0 gives 90 degrees,
					// which turns the ship's up axis toward -X.
					float targetAngle = Mathf.Atan2(joystickX, joystickY) * Mathf.Rad2Deg;

					Quaternion rotation = PlayerTransform.localRotation;
					Quaternion target = Quaternion.Euler(0, 0, targetAngle);

					//Rotate ship based on joystick axis position
					rotation = Quaternion.Lerp(rotation, target, TurningSpeed * Time.deltaTime);
					PlayerTransform.localRotation = rotation;

					float AngleDifference = Quaternion.Angle(rotation, target);
					// World direction the stick points in; X is negated to match the sign used by
					// the Atan2 target angle.
					Vector3 dir = new Vector3(-joystickX, joystickY, 0);

					// The sign of the z cross product tells which side of the ship's up axis the
					// stick direction lies on: positive means to the left.
					float CrossY = Vector3.Cross(PlayerTransform.up, dir).z;

					// A 10 degree dead zone keeps the banking and thruster effects off once the
					// ship is nearly aligned.
					if (CrossY > 0 && AngleDifference > 10)
					{
						PlayerMovementState = PlayerMovementState.MoveLeft;
						Thruster.MoveLeft();
					}
					else if (CrossY < 0 && AngleDifference > 10)
					{
						PlayerMovementState = PlayerMovementState.MoveRight;
						Thruster.MoveRight();
					}
					else
					{
						PlayerMovementState = PlayerMovementState.MoveForward;
						Thruster.StopMove();
					}
				}
				else
				{
					PlayerMovementState = PlayerMovementState.MoveForward;
					Thruster.StopMove();
				}

				if (Boosting)
				{
					// Boosting gives a net +2 per second (3 up, 1 drag) within MinSpeed..MaxSpeed;
					// below MinSpeed it climbs at 3 per second with a floor of 2.
					if (velocity.y >= MinSpeed)
					{
						velocity.y += BoostingSpeedModifier * Time.deltaTime;
						velocity.y -= DragFactor * Time.deltaTime;
						velocity.y = Mathf.Clamp(velocity.y, MinSpeed, MaxSpeed);
						PlayerTransform.Translate(velocity * Time.deltaTime);
					}
					else
					{
						velocity.y += BoostingSpeedModifier * Time.deltaTime;
						velocity.y = Mathf.Clamp(velocity.y, 2.0f, MinSpeed);
						PlayerTransform.Translate(velocity * Time.deltaTime);
					}
				}
				else
				{
					if (Decelerate)
					{
						// Braking takes 2 per second off and can stop the ship fully at 0.
						velocity.y -= DecelerateModifier * Time.deltaTime;
						velocity.y = Mathf.Clamp(velocity.y, 0, MaxSpeed);
						PlayerTransform.Translate(velocity * Time.deltaTime);
					}
					else
					{
						//Accelerate faster .. travel time is critical in this level
						if (velocity.y < MinSpeed)
						{
							velocity.y += BoostingSpeedModifier * Time.deltaTime;
							velocity.y = Mathf.Clamp(velocity.y, 2.0f, MinSpeed);
							PlayerTransform.Translate(velocity * Time.deltaTime);
						}
						else
						{
							//if player trasvels too fast , just slow down
							if (velocity.y > MaxSpeed)
							{
								velocity.y -= (DragFactor) * 40f * Time.deltaTime;
							}
							else
							{
								velocity.y -= (DragFactor) * Time.deltaTime;
							}
							PlayerTransform.Translate(velocity * Time.deltaTime);
						}
					}
				}

				//Keep track of speed percentage for hud
				GetSpeedPercentage();

				break;

			// Each frame while locking to an orbit, boost, braking, firing, thrusters, turn audio
			// and input are cleared, so the lock starts from a still state.
			case PlayerState.LockToOrbit:
				GetSpeedPercentage();

				DecelerateOff();
				BoostingOff();
				WeaponFireOff();
				Thruster.StopMove();
				MasterAudio.StopAllOfSound("Turn");
				joystickX = 0;
				joystickY = 0;

				break;

			case PlayerState.OnOrbit:
				GetSpeedPercentage();
				break;

			case PlayerState.LeaveOrbit:
				// Keeps the current speed along the ship's up axis; nothing here changes velocity.
				PlayerTransform.Translate(velocity * Time.deltaTime);
				GetSpeedPercentage();
				break;
		}

		// Banks the visual model, not the ship transform, toward 0 or ±45 degrees about Y at 100
		// degrees per second.
		switch (PlayerMovementState)
		{
			case PlayerMovementState.MoveForward:
				PlayerVisualGO.transform.localRotation = Quaternion.RotateTowards(PlayerVisualGO.transform.localRotation,
					Quaternion.Euler(0, 0, 0), Time.deltaTime * (100));
				MasterAudio.StopAllOfSound("Turn");
				PlayTurning = true;
				break;

			case PlayerMovementState.MoveLeft:
				PlayerVisualGO.transform.localRotation = Quaternion.RotateTowards(PlayerVisualGO.transform.localRotation,
					Quaternion.Euler(0, 45, 0), Time.deltaTime * (100));

				// Turn audio plays only in FreeRoam and only on the first frame of a turn because
				// of the PlayTurning latch.
				if (PlayTurning && PlayerState == PlayerState.FreeRoam)
				{
					MasterAudio.PlaySoundAndForget("Turn");
				}
				PlayTurning = false;

				break;

			case PlayerMovementState.MoveRight:
				PlayerVisualGO.transform.localRotation = Quaternion.RotateTowards(PlayerVisualGO.transform.localRotation,
					Quaternion.Euler(0, -45, 0), Time.deltaTime * (100));

				if (PlayTurning && PlayerState == PlayerState.FreeRoam)
				{
					MasterAudio.PlaySoundAndForget("Turn");
				}
				PlayTurning = false;
				break;
		}
	}
	#endregion


	#region joystick listeners
	public void OnJoystickStopMove(MovingJoystick move)
	{
		joystickX = 0;
		joystickY = 0;
	}

	public void OnJoystickMove(MovingJoystick move)
	{
		switch (PlayerState)
		{
			case PlayerState.FreeRoam:
				//While in galaxy
				if (Singleton<GameController>.Instance.GameState == GameState.Playing)
				{
					joystickX = move.joystickAxis.x;
					joystickY = move.joystickAxis.y;
				}
				break;
			case PlayerState.OnOrbit:
				// On orbit the stick counts only during time warp, where it both sets the heading
				// and launches the ship.
				if (this.TimeWarpMode)
				{
					joystickX = move.joystickAxis.x;
					joystickY = move.joystickAxis.y;
					this.PlayerState = PlayerState.LeaveOrbit;
				}
				break;
			default:
				joystickX = 0;
				joystickY = 0;
				break;
		}
	}
	#endregion
	#region --- Misc Functions ----
	void UpdateUnscaledDeltaTime()
	{
		if (Time.timeScale < 1.0f)
		{
			// Dividing out timeScale gives real frame time, e.g. deltaTime 0.0016 at timeScale 0.1
			// gives 0.016.
			this.UnscaledDT = Time.deltaTime / Time.timeScale;
		}
		else
		{
			this.UnscaledDT = Time.deltaTime;
		}
	}

	public void EnergyUpdate()
	{
		// The percentage is computed before this frame's change, so the HUD value is one frame
		// behind.
		GetEnergyPercentage();
		switch (PlayerState)
		{
			case PlayerState.FreeRoam:
				// Flying drains EnergyMovementCost per second, e.g. 8 per second.
				CurrentEnergy -= EnergyMovementCost * Time.deltaTime;
				CurrentEnergy = Mathf.Clamp(CurrentEnergy, 0.0f, MaxEnergy);
				break;

			case PlayerState.OnOrbit:
				if (OrbitNodeGO != null && CurrentEnergy < MaxEnergy)
				{
					// Added once per call with no deltaTime factor, e.g. bonus 0.3 times modifier
					// 1 with OrbitRechargeSpeed 50 gives 0.3 + 0.003 * 50 = 0.45 per frame.
					float rechargePersecond = EnergyGatherBonus * EnergyGatherModifier;
					CurrentEnergy += rechargePersecond + ((rechargePersecond / 100f) * this.OrbitRechargeSpeed);
					CurrentEnergy = Mathf.Clamp(CurrentEnergy, 0.0f, MaxEnergy);
				}
				break;
		}

		// The clamps above hold energy at exactly 0 once drained, and that ends the run.
		if (CurrentEnergy == 0)
		{
			KillPlayer();
		}

	}

	void UpdateSlomo()
	{
		//slomo end
		if (TimeWarpMode == false && Time.timeScale < 1.0f)
		{
			// Fetched each frame so sounds started during slow motion are also eased.
			SoundGroupVariations = MasterAudio.GetAllPlayingVariations();

			Time.timeScale = Mathf.Lerp(Time.timeScale, 1.0f, UnscaledDT * SlowmoTimer);

			TurningSpeed = Mathf.Lerp(TurningSpeed, CachedTurningSpeed, UnscaledDT * SlowmoTimer);
			for (int i = 0; i < SoundGroupVariations.Count; i++)
			{
				SoundGroupVariations[i].audio.pitch = Mathf.Lerp(SoundGroupVariations[i].audio.pitch, 1.0f, UnscaledDT * SlowmoTimer);
			}
			SpaceTime.Brightness = Mathf.Lerp(SpaceTime.Brightness, 0f, UnscaledDT * SlowmoTimer);
		}
		else if (TimeWarpMode == true)
		{
			SoundGroupVariations = MasterAudio.GetAllPlayingVariations();

			// Warp targets timeScale 0.1, turning speed TurningSpeedSlowmo, audio pitch 0.4 and
			// grid brightness 0.3.
			Time.timeScale = Mathf.Lerp(Time.timeScale, SlowmoScaleFactor, UnscaledDT * SlowmoTimer);
			TurningSpeed = Mathf.Lerp(TurningSpeed, TurningSpeedSlowmo, UnscaledDT * SlowmoTimer);
			for (int i = 0; i < SoundGroupVariations.Count; i++)
			{
				SoundGroupVariations[i].audio.pitch = Mathf.Lerp(SoundGroupVariations[i].audio.pitch, 0.4f, UnscaledDT * SlowmoTimer);
			}

			SpaceTime.Brightness = Mathf.Lerp(SpaceTime.Brightness, 0.3f, UnscaledDT * SlowmoTimer);
		}
	}

	public void WarpEnergyUpdate()
	{
		GetWarpEnergyPercentage();

		if (TimeWarpMode == true)
		{
			if (CurrentWarpEnergy <= 0)
			{
				TimewarpOff();
				//Dont go negative value on the warp bar
				CurrentWarpEnergy = Mathf.Clamp(CurrentWarpEnergy, 0.0f, MaxWarpEnergy);
			}
			else
			{
				// Drains 10% of the bar per real second, so a full bar lasts 10 seconds no matter
				// how slow time runs.
				CurrentWarpEnergy -= (MaxWarpEnergy * WarpEnergyCost) * UnscaledDT;

				//dont go negative value on the warp bar
				CurrentWarpEnergy = Mathf.Clamp(CurrentWarpEnergy, 0.0f, MaxWarpEnergy);
			}


		}
	}
	void HeatUpdate()
	{
		GetHeatPercentage();

		switch (PlayerState)
		{

			case PlayerState.FreeRoam:

				if (Boosting == true)
				{
					// Boost heat rises 30 per second, so from 0 boost is forced off after about
					// 3.3 seconds at MaxHeat 100; it is not clamped here, but the cooling branch
					// clamps it on the next frame.
					CurrentHeat += BoostHeatUp * Time.deltaTime;
					if (CurrentHeat >= MaxHeat)
					{
						BoostingOff();
					}
				}
				else
				{
					CurrentHeat -= HeatLoss * Time.deltaTime;
					CurrentHeat = Mathf.Clamp(CurrentHeat, 0.0f, MaxHeat);
				}
				break;

			case PlayerState.OnOrbit:

				// On orbit the ship cools at the boost rate, 30 per second, five times faster than
				// in free flight.
				CurrentHeat -= BoostHeatUp * Time.deltaTime;
				CurrentHeat = Mathf.Clamp(CurrentHeat, 0.0f, MaxHeat);
				break;
		}
	}

	public float GetEnergyPercentage()
	{
		// Current over max gives the 0..1 HUD fraction; the same pattern is used for warp energy,
		// heat and speed below.
		EnergyPercentage = CurrentEnergy;
		EnergyPercentage = EnergyPercentage / MaxEnergy;
		return EnergyPercentage;
	}

	public float GetWarpEnergyPercentage()
	{
		WarpEnergyPercentage = CurrentWarpEnergy;
		WarpEnergyPercentage = WarpEnergyPercentage / MaxWarpEnergy;
		return WarpEnergyPercentage;
	}

	public float GetHeatPercentage()
	{
		HeatPercentage = CurrentHeat;
		HeatPercentage = HeatPercentage / MaxHeat;
		return HeatPercentage;
	}

	public float GetSpeedPercentage()
	{
		// Above 1 when speed passes MaxSpeed, e.g. 12 / 10 = 1.2, which blocks boosting since
		// BoostCap is 1.
		SpeedPercentage = (ObscuredFloat)velocity.y;
		SpeedPercentage = SpeedPercentage / MaxSpeed;
		return SpeedPercentage;
	}
	#endregion


	#region jetset and slomo methods
	//Fly force ships jet boost speed with bound
	public void BoostingOff()
	{
		if (Boosting)
		{
			//Destroy other starfield lerp animation, set initial scale as 0.3 stars
			LeanTween.cancel(gameObject);
			LeanTween.value(gameObject, (float alpha) =>
			{
				// Estimated time keeps the tween's one second in real time while time warp slows
				// timeScale.
				StarsBoost.StretchScale = alpha;
			}, StarsBoost.StretchScale, 0.3f, 1f).setEase(LeanTweenType.linear).setUseEstimatedTime(true).setOnComplete(() =>
			{
				StarsBoost.StretchToObservers = false;
				StarsBoost.StretchScale = 0.3f;
			});

			Boosting = false;
			Thruster.BoostOff();
			MasterAudio.StopAllOfSound("EngineBoost");
		}
	}

	public void BoostingOn()
	{
		if (!Boosting)
		{
			switch (PlayerState)
			{

				case PlayerState.FreeRoam:
					// Boost starts only at or below MaxSpeed and below MaxHeat.
					if (BoostCap >= GetSpeedPercentage() && (float)CurrentHeat < (float)MaxHeat)
					{
						if (!Boosting)
						{
							StarsBoost.StretchToObservers = true;
							LeanTween.value(gameObject, (float alpha) =>
							{
								StarsBoost.StretchScale = alpha;
							}, 0.3f, 0.7f, 1f).setEase(LeanTweenType.linear).setUseEstimatedTime(true);
						}

						Boosting = true;
						Thruster.BoostOn();
						MasterAudio.PlaySoundAndForget("EngineBoost");
					}
					break;

				// On orbit, a boost request launches the ship instead of boosting.
				case PlayerState.OnOrbit:
					this.PlayerState = PlayerState.LeaveOrbit;
					break;

				default:
					BoostingOff();
					break;
			}
		}
	}

	void DecelerateOn()
	{
		Decelerate = true;
	}
	void DecelerateOff()
	{
		Decelerate = false;
	}


	public void TimewarpOff()
	{
		// Hides the grid and direction line right away; UpdateSlomo then eases time and audio back
		// to normal over the following frames.
		TimeWarpMode = false;
		SpaceTimeGrid.GetComponentInChildren<Renderer>().enabled = false;
		DirectionLine.renderer.enabled = false;
		MasterAudio.StopAllOfSound("SloMoBck");
		MasterAudio.StopAllOfSound("SloMo");
	}

	public void TimewarpOn()
	{
		// Warp needs some warp energy; otherwise only an error sound plays.
		if (CurrentWarpEnergy > 0)
		{
			// Warming the grid before placing it at the ship and showing its renderer.
			SpaceTime.PreWarm();
			TimeWarpMode = true;
			SpaceTimeGrid.transform.position = PlayerTransform.position;
			SpaceTimeGrid.GetComponentInChildren<Renderer>().enabled = true;
			MasterAudio.PlaySoundAndForget("SloMo");
			MasterAudio.PlaySoundAndForget("SloMoBck");
			DirectionLine.renderer.enabled = true;
		}
		else
		{
			MasterAudio.PlaySoundAndForget("Error");
		}
	}
	#endregion

	#region Weapon & Damage
	public void WeaponFireOn()
	{
		// Firing can only start in FreeRoam, but once started it continues in any state until
		// WeaponFireOff.
		if(PlayerState == PlayerState.FreeRoam){
			IsFiring = true;
		}
	}

	public void WeaponFireOff()
	{
		IsFiring = false;
	}
	void UpdateWeaponFire()
	{
		if (IsFiring && cFireInterval == 0)
		{
			// Energy cost scales with slot count, e.g. 2 per shot with 3 slots takes 6; nothing
			// here clamps it.
			ActiveModel.FireWeapon(this);
			cFireInterval = FireSpeed;
			CurrentEnergy -= (WeaponEnergyConsume * ActiveModel.WeaponSlots.Length);
		}
	}

	public void AddLaserDamage(float damage)
	{
		// Any laser hit knocks the ship off its orbit before the damage is reported.
		if (PlayerState == PlayerState.OnOrbit)
		{
			PlayerState = PlayerState.LeaveOrbit;
		}

		Singleton<GameController>.Instance.AddDamage(PenaltyType.LaserImpact, damage);
	}

	void OnTriggerEnter(Collider coll)
	{

		if (coll.tag == "Ufo" && PlayerState != PlayerState.Dead)
		{
			// On orbit a UFO hit knocks the ship off the orbit with no bounce, and the explosion
			// uses a fixed 90 degree angle.
			if (PlayerState == PlayerState.OnOrbit)
			{
				PlayerState = PlayerState.LeaveOrbit;
				Singleton<GameController>.Instance.AddDamage(PenaltyType.UfoCollision, 0f);
				MakeExplotion(coll, 90f);
			}
			else
			{
				//collision reaction
				var dir = PlayerTransform.position - coll.transform.position;
				dir.Normalize();
				float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				//Rotate back to ship forward
				PlayerTransform.localRotation = Quaternion.Euler(0, 0, angle - 45);
				// Each bounce takes 5% off speed, e.g. 10 becomes 9.5.
				velocity.y -= ((velocity.y * 0.05f));
				Singleton<GameController>.Instance.AddDamage(PenaltyType.UfoCollision, 0f);
				MakeExplotion(coll, angle);
			}
			ActivateShield(coll.ClosestPointOnBounds(coll.gameObject.transform.position));

		}

		// Asteroids only react in FreeRoam, so on orbit they pass without damage.
		if (coll.tag == "Asteroid" && PlayerState == PlayerState.FreeRoam)
		{
			//collision reaction
			var dir = PlayerTransform.position - coll.transform.position;
			dir.Normalize();
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			//Rotate back to ship forward
			PlayerTransform.localRotation = Quaternion.Euler(0, 0, angle - 45);
			velocity.y -= ((velocity.y * 0.05f));

			//Make asteroid spin on collided path and faster
			coll.gameObject.GetComponent<AsteroidSpinning>().RotationVector = UnityEngine.Random.onUnitSphere;
			coll.gameObject.GetComponent<AsteroidSpinning>().RotationSpeed += 10.0f;

			Singleton<GameController>.Instance.AddDamage(PenaltyType.AsteroidCollision, 0f);
			MakeExplotion(coll, angle);
			ActivateShield(coll.ClosestPointOnBounds(coll.gameObject.transform.position));
		}

		if (coll.tag == "EAsteroid" && PlayerState != PlayerState.Dead)
		{
			// Mine damage is reported first in every state but Dead; only FreeRoam-style states
			// get the bounce and explosion.
			Singleton<GameController>.Instance.AddDamage(PenaltyType.MineExplosion, 0f);

			if (PlayerState == PlayerState.OnOrbit)
			{
				PlayerState = PlayerState.LeaveOrbit;
			}
			else
			{
				var dir = PlayerTransform.position - coll.transform.position;
				dir.Normalize();
				float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				//Rotate back to ship forward
				PlayerTransform.localRotation = Quaternion.Euler(0, 0, angle - 45);
				velocity.y -= ((velocity.y * 0.05f));
				MakeExplotion(coll, angle);
			}
			ActivateShield(coll.ClosestPointOnBounds(coll.gameObject.transform.position));
		}

		//Turret Asteroid Hit Check
		if (coll.tag == "Turret" || coll.tag =="LaserTurret" || coll.tag == "EnergyDepot" || coll.tag == "Crystal")
		{
			if (PlayerState == PlayerState.FreeRoam)
			{
				var dir = PlayerTransform.position - coll.transform.position;
				dir.Normalize();
				float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				//Rotate back to ship forward
				PlayerTransform.localRotation = Quaternion.Euler(0, 0, angle - 45);
				velocity.y -= ((velocity.y * 0.05f));
				Singleton<GameController>.Instance.AddDamage(PenaltyType.AsteroidCollision, 0f);
				MakeExplotion(coll, angle);
                ActivateShield(coll.ClosestPointOnBounds(coll.gameObject.transform.position));
			}
		}

		//Stargate collision
		if (coll.tag == "StarGate")
		{
			// The gate only counts after the level goal is met; OnGate has no case in
			// PlayerMovement, so the ship stops moving from here on.
			if (PlayerState == PlayerState.FreeRoam && Singleton<GameController>.Instance.GameComplete)
			{
				StopPlayerSounds();
				WeaponFireOff();
                MasterAudio.PlaySoundAndForget("GateWarpIn");
				OrbitNodeGO = coll.gameObject;
				PlayerTrail.ClearSystem(true);
				PlayerTrail.Emit = false;
				Thruster.StopMove();
				ActiveModel.DisolveShip(gameObject);
				PlayerState = PlayerState.OnGate;

				Singleton<HUDController>.Instance.LevelWin();
			}
		}

		//Check hit with sun
		if (coll.tag == "Sun")
		{
			// Touching the sun kills only in free flight.
			if (PlayerState == PlayerState.FreeRoam)
			{
				KillPlayer();
			}
		}
	}

	public void MineHit(Vector3 pos)
	{
		Singleton<GameController>.Instance.AddDamage(PenaltyType.MineExplosion, 0f);
		// Mine hits knock the ship off orbit and flash the shield but cause no bounce or explosion
		// here.
		if (PlayerState == PlayerState.OnOrbit)
		{
			PlayerState = PlayerState.LeaveOrbit;
		}

		ActivateShield(pos);
	}

	void MakeExplotion(Collider coll, float angle)
	{
		// Integer Range excludes the upper bound, so this picks 1, 2 or 3, one per explosion
		// prefab.
		int type = UnityEngine.Random.Range(1, 4);
		switch (type)
		{
			case 1:
				// Spawned at the point on the obstacle nearest the ship and parented to it, so the
				// effect moves with the obstacle.
				PoolManager.Pools["Explosions"].Spawn("WFXM_Explosion", coll.ClosestPointOnBounds(PlayerTransform.position),
					Quaternion.Euler(0, 0, -angle - 90))
					.SetParent(coll.transform);
				break;
			case 2:
				PoolManager.Pools["Explosions"].Spawn("WFXM_Explosion Simple", coll.ClosestPointOnBounds(PlayerTransform.position),
					Quaternion.Euler(0, 0, -angle - 90))
					.SetParent(coll.transform);
				break;
			case 3:
				PoolManager.Pools["Explosions"].Spawn("WFXM_Explosion Small", coll.ClosestPointOnBounds(PlayerTransform.position),
					Quaternion.Euler(0, 0, -angle - 90))
					.SetParent(coll.transform);
				break;
		}
        MasterAudio.PlaySoundAndForget("Impacts");
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawRay(new Ray(transform.position, transform.up));
	}
	#endregion

	#region PlayerUtility Funcs
	public void SetModel(int ShipId)
	{
		// Every model is hidden first; an id outside 1..6 leaves all hidden and ActiveModel
		// unchanged.
		R1.SetActive(false);
		R2.SetActive(false);
		R3.SetActive(false);
		R4.SetActive(false);
		R5.SetActive(false);
		R6.SetActive(false);

		switch (ShipId)
		{
			case 1:
				R1.SetActive(true);
				ActiveModel = R1;
				break;
			case 2:
				R2.SetActive(true);
				ActiveModel = R2;
				break;
			case 3:
				R3.SetActive(true);
				ActiveModel = R3;
				break;
			case 4:
				R4.SetActive(true);
				ActiveModel = R4;
				break;
			case 5:
				R5.SetActive(true);
				ActiveModel = R5;
				break;
			case 6:
				R6.SetActive(true);
				ActiveModel = R6;
				break;
		}

		// Weapon cost and cooldown come from the selected ship, not from the model chosen above.
		WeaponEnergyConsume = Singleton<GlobalController>.Instance.SelectedShip.LaserEnergyConsume;
		FireSpeed = Singleton<GlobalController>.Instance.SelectedShip.LaserFireSpeed;
	}

	/// <summary>
	/// Kills the player.
	/// </summary>
	public void KillPlayer()
	{
		// Sounds, boost, warp, fire and shield are stopped before the state changes to Dead,
		// because Update stops calling the per-frame updates once the player is Dead.
		PlaylistController.InstanceByName("PlaylistController").StopPlaylist(false);
		StopPlayerSounds();

		DecelerateOff();
		BoostingOff();
		TimewarpOff();
		WeaponFireOff();
		DeactivateShield();

		//Reset input value
		joystickX = 0;
		joystickY = 0;

		//Fully stop moving
		Time.timeScale = 1.0f;
		Thruster.StopMove();

		PlayerTrail.ClearSystem(true);
		PlayerState = PlayerState.Dead;
		// Hiding the model and spawning the pooled "BigBoom" at the ship's position stands in for
		// the ship.
		ActiveModel.SetActive(false);
        MasterAudio.PlaySoundAndForget("BigBoom");
		PoolManager.Pools["Explosions"].Spawn("BigBoom", PlayerTransform.position, Quaternion.identity);

		//Show the level fail screen
		Singleton<HUDController>.Instance.LevelFail();
	}

	public void ClearTrail()
	{
		PlayerTrail.ClearSystem(true);
	}

	/// <summary>
	/// Resets the player to the beggining
	/// from a dead state.
	/// </summary>
	public void ResetPlayer()
	{

		// Brings the ship back to FreeRoam facing up; energy, warp energy, velocity and position
		// are left as they are here.
		DecelerateOff();
		BoostingOff();
		TimewarpOff();

		OrbitNodeGO = null;
		// OrbitNodeGO is cleared before the orbit manager is told to leave, so the orbit recharge
		// check fails from here on.
		PlayerOrbitManager.LeaveOrbit();

		CurrentHeat = 0;
		joystickX = 0;
		joystickY = 0;

		//Fully stop moving
		Thruster.StopMove();

		//Clear trail
		PlayerTrail.ClearSystem(true);
		//set back to freeRoam mode
		PlayerState = PlayerState.FreeRoam;
		//Also must set movement state back because off the wobbel funcControl
		PlayerMovementState = PlayerMovementState.MoveForward;
		//Reset up violla
		this.PlayerTransform.localRotation = Quaternion.identity;
	}



	/// <summary>
	/// Play/Stop player sounds
	/// </summary>
	public void PlayPlayerSounds()
	{
		// The engine sound follows the ship's transform; StopPlayerSounds stops every sound on
		// that transform.
		MasterAudio.PlaySound3DFollowTransform("Engine", PlayerTransform);
	}

	public void StopPlayerSounds()
	{
		MasterAudio.StopAllSoundsOfTransform(PlayerTransform);
	}
	#endregion
	//Shield logic

	public void ActivateShield(Vector3 pos)
	{
		//Shield vs damage!
		if (CurrentEnergy > 0f && PlayerState != PlayerState.Dead)
		{
			//SHow spaceship shield with forcefield
			ForceField.mat.SetFloat("_Static", 1f);
			// The shield flashes only while energy is left, setting _Static to full; UpdateShield
			// then fades it, at 60 fps to about half in 0.34 seconds.
			ForceField.OnHit(pos, 1.0f);

			//Play shield audio

			MasterAudio.PlaySound3DFollowTransformAndForget("ShieldHit", PlayerTransform);
		}
	}

    /// <summary>
    /// Drops the shield effect at once instead of letting UpdateShield fade it.
    /// </summary>
    public void DeactivateShield()
    {
        var FF = ForceFieldGO.GetComponent<Forcefield_Mobile>();
        FF.mat.SetFloat("_Static", 0f);
    }

	/// <summary>
	/// Lerp by 2 * deltaTime keeps about 97% of the value each frame at 60 fps, a smooth fade
	/// toward 0.
	/// </summary>
	void UpdateShield()
	{
		//Clamp extra shield disolve
		float shieldStatic = ForceField.mat.GetFloat("_Static");
		shieldStatic = Mathf.Lerp(shieldStatic, 0f, 2f * Time.deltaTime);
		ForceField.mat.SetFloat("_Static", shieldStatic);
	}
	#endregion
}
