/*
 * Runs one level of play: Awake resolves the selected zone, level and ship, turns ship stats into
 * damage reductions, laser power and pickup tuning, and Start sets audio volumes, finds and
 * configures the player, spawns the first pickups and starts a refill coroutine. During play,
 * BonusUp (collections and kills) and AddDamage (hits) change the shared GameScore, the player's
 * energy and heat, and the BonusManager score modifier. ReplayGame resets score, mission and
 * player, then respawns the player at a random spawn point facing the origin. Start relies on
 * ShipStats and the cached pickup tuning from Awake, which Unity runs first.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using PathologicalGames;

public class GameController : Singleton<GameController> {

    /// <summary>
    /// Read only in debug mode, where Awake uses them to choose the zone, level and ship instead of
    /// keeping the selections already stored in GlobalController.
    /// </summary>
    public ObscuredInt ZoneID;
    public ObscuredInt LevelID;
    public ObscuredInt SelectedShip = 1;

    public BonusConfig ScoresConfig;
    public PenaltyConfig PenaltyConfig;

    public PlayerController RealPlayer;
    public BonusManager BonusManager;
    public Transform EntryPoint;
    public Transform StartPoint;
    public MineManager MineManager;

    public GameState GameState = GameState.Intro;
    /// <summary>
    /// Penalties in AddDamage clamp this to 0..999999; AddScore adds with no upper bound.
    /// </summary>
    public ObscuredInt GameScore { get; set; }
    /// <summary>
    /// Once true, AddScore awards nothing and AddDamage skips its score penalty, but heat, energy
    /// and modifier changes still apply.
    /// </summary>
    public bool GameComplete
    {
        get { return Singleton<MissionController>.Instance.GameComplete; }
    }

    /// <summary>
    /// Filled in Awake and read again by InitPlayers, so every replay restores the same stats.
    /// </summary>
    Dictionary<ShipSkillBonusType, int> ShipStats;
    /// <summary>
    /// Percentages: a value of 20 removes 20% from each asteroid or mine penalty, and
    /// LaserDamageReduction does the same for laser damage.
    /// </summary>
    ObscuredFloat DamageReduction;
    ObscuredFloat LaserDamageReduction;
    public ObscuredFloat LaserPower;

    List<GameObject> Spawnpoints;
    public List<GameObject> OrbitalObjects { get; set; }
    public List<PlayerController> Players { get; set; } 

    /// <summary>
    /// Raised by every regular pickup spawn and lowered when one is collected in BonusUp;
    /// PickupsWatcher refills up to the level's count and SpawnRPickup stops at 60.
    /// </summary>
    public ObscuredInt PickupsOnScene = 0;
    public ObscuredInt EnergyPickupsOnScene = 0;
    /// <summary>
    /// Together with the on-scene counters, these gate energy and warp pickup spawns in
    /// PickupsWatcher; ReplayGame zeroes only the earned ones.
    /// </summary>
    public ObscuredInt EarnedEnergyPickups = 0;
    public ObscuredInt WarpEnergyPickupsOnScene = 0;
    public ObscuredInt EarnedWarpEnergyPickups = 0;

    /// <summary>
    /// Pickup tuning cached once in Awake and copied onto every regular pickup spawned by
    /// InitPickups, SpawnRPickup and PickupsWatcher.
    /// </summary>
    float RRadius;
    float RFreeRoamRadius;
    float RVelocity;
    float RTurningSpeed;
    float RMinFreeRoamRadius;

    void Awake()
    {
        if (GlobalController.Instance.DebugMode)
        {
            GlobalController.Instance.SelectedZone = GlobalController.Instance.GetLevelZone(ZoneID);
            GlobalController.Instance.SelectedLevel = GlobalController.Instance.GetLevelZone(ZoneID).GetLevelNode(LevelID);
            GlobalController.Instance.SelectedShip = GlobalController.Instance.GetShip(SelectedShip);
        }

        OrbitalObjects = new List<GameObject>();
        Players = new List<PlayerController>();

        ShipStats = GlobalController.Instance.SelectedShip.GetShipStats();

        // Each key read here and in InitPlayers must exist in the dictionary, or the indexer
        // throws KeyNotFoundException.
        DamageReduction = ShipStats[ShipSkillBonusType.DamageReduction];
        LaserDamageReduction = ShipStats[ShipSkillBonusType.LaserDamageReduction];
        LaserPower = ShipStats[ShipSkillBonusType.LaserPower];

        // A positive stat is a bonus on top of 100, e.g. 25 gives 125; zero or less falls back to
        // the ship's base laser damage.
        if (LaserPower > 0)
            LaserPower = LaserPower + 100;
        else
            LaserPower = GlobalController.Instance.SelectedShip.ShipBaseLaserDamage;

        // ReplayGame picks index 0 to 2, so the scene needs at least three objects with this tag.
        Spawnpoints = new List<GameObject>(GameObject.FindGameObjectsWithTag("SpawnPoint"));

        // The Radar stat is stored scaled by 100, e.g. 150 becomes a pickup radius of 1.5.
        RRadius = ShipStats[ShipSkillBonusType.Radar] / 100f;
        RFreeRoamRadius = GlobalController.Instance.SelectedLevel.RPickup.PSpawnRadius;
        RVelocity = GlobalController.Instance.SelectedLevel.RPickup.PSpeed;
        RTurningSpeed = GlobalController.Instance.SelectedLevel.RPickup.PTurnSpeed;
        RMinFreeRoamRadius = GlobalController.Instance.SelectedLevel.RPickup.PMinRadius;
    }

    void Start()
    {
        MasterAudio.MasterVolumeLevel = GlobalController.Instance.SfxVolume;
        MasterAudio.PlaylistMasterVolume = GlobalController.Instance.MusicVolume;

        // When a player is assigned in the inspector it is kept but not added to Players; only a
        // player found by tag is registered there.
        if (RealPlayer == null)
        {
            RealPlayer = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
            Players.Add(RealPlayer);
        }

        // Replaces the empty list made in Awake with the scene's tagged objects.
        OrbitalObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("OrbitalObject"));

        InitPlayers();
        InitPickups();

        // Started by name, so it can be stopped with StopCoroutine("PickupsWatcher"); it starts
        // after InitPickups, so its first check already sees the level's full count.
        StartCoroutine("PickupsWatcher");
        MineManager.InitMineManager();
        // Tampering with obscured values closes the application, while a detected speed hack is
        // only logged.
        ObscuredCheatingDetector.StartDetection(OnObscuredTypeCheatingDetected);
        SpeedHackDetector.StartDetection(OnSpeedHackDetected);
    }
    private void OnSpeedHackDetected()
    {
        Debug.Log("Gotcha!");
    }
    private void OnObscuredTypeCheatingDetected()
    {
        Application.Quit();
    }

    /// <summary>
    /// Each award is base × modifier plus the same product × the player's BonusMultiplier,
    /// truncated: base 10, modifier 3, multiplier 0.5 gives 30 + 15 = 45. The modifier is read
    /// before IncreaseModifier, so the raise counts from the next award on. Types other than
    /// Regular, Mine and Ufo add nothing.
    /// </summary>
    public void AddScore(BonusType score)
    {
        int modifier = BonusManager.ScoreModifier;

        if (!GameComplete)
        {
            switch (score)
            {
                case BonusType.Regular:
                    int pickupScore = ScoresConfig.RegularPickupBonus * modifier;
                    float pickupBonusScore = ScoresConfig.RegularPickupBonus * modifier * GlobalController.Instance.Player.BonusMultiplier;

                    GameScore = GameScore + (pickupScore + (int)pickupBonusScore);

                    Singleton<HUDController>.Instance.ReportScore(GameScore.ToString(), "+" + (pickupScore + (int)pickupBonusScore).ToString());
                    BonusManager.IncreaseModifier();
                    break;
                case BonusType.Mine:
                    int mineScore = ScoresConfig.MineBonus * modifier;
                    float mineBonusScore = ScoresConfig.MineBonus * modifier * GlobalController.Instance.Player.BonusMultiplier;

                    GameScore = GameScore + (mineScore + (int)mineBonusScore);

                    Singleton<HUDController>.Instance.ReportScore(GameScore.ToString(), "+" + (mineScore + (int)mineBonusScore).ToString());
                    BonusManager.IncreaseModifier();
                    break;
                case BonusType.Ufo:
                    int ufoScore = ScoresConfig.UfoBonus * modifier;
                    float ufoBonusScore = ScoresConfig.UfoBonus * modifier * GlobalController.Instance.Player.BonusMultiplier;

                    GameScore = GameScore + (ufoScore + (int)ufoBonusScore);

                    Singleton<HUDController>.Instance.ReportScore(GameScore.ToString(), "+" + (ufoScore + (int)ufoBonusScore).ToString());
                    BonusManager.IncreaseModifier();
                    break;
            }
        }
    }

    public void AddDamage(PenaltyType type, float damage = 0)
    {
        // Taken before any deduction, so the red "-N" popup shows only if the score was above zero
        // when the hit landed.
        bool flash = (int)GameScore > 0;

        switch (type)
        {
            case PenaltyType.AsteroidCollision:
                if (!GameComplete)
                {
                    // Example: penalty 50 × modifier 2 = 100, minus 20% DamageReduction = 80; a
                    // score of 60 then drops to -20 and the clamp lifts it to 0.
                    int asteroidPenaltyScore = PenaltyConfig.AsteroidCollisionPenalty * BonusManager.ScoreModifier;
                    asteroidPenaltyScore = (int)(asteroidPenaltyScore - ((asteroidPenaltyScore / 100f) * DamageReduction));
                    GameScore = GameScore - (int)asteroidPenaltyScore;
                    GameScore = Mathf.Clamp(GameScore, 0, 999999);
                    if(flash) Singleton<HUDController>.Instance.ReportScore(GameScore.ToString(), "-" + asteroidPenaltyScore.ToString(), Color.red);
                }

                RealPlayer.CurrentHeat = RealPlayer.CurrentHeat + 20;
                // The energy penalty gets the same percentage cut, rounded: 15 with 20% reduction
                // costs 12 energy.
                RealPlayer.CurrentEnergy = RealPlayer.CurrentEnergy - (int)Mathf.Round(PenaltyConfig.AsteroidCollisionEnergyPenalty - ((PenaltyConfig.AsteroidCollisionEnergyPenalty / 100f) * DamageReduction));

                // Lowered after the score penalty is worked out, so this hit still uses the old
                // modifier.
                BonusManager.DecreaseModifier();
                break;
            case PenaltyType.MineExplosion:
                if (!GameComplete)
                {
                    int minePenaltyScore = PenaltyConfig.MineCollisionPenalty * BonusManager.ScoreModifier;
                    minePenaltyScore = (int)(minePenaltyScore - ((minePenaltyScore / 100f) * DamageReduction));
                    GameScore = GameScore - (int)minePenaltyScore;
                    GameScore = Mathf.Clamp(GameScore, 0, 999999);
                    if (flash) Singleton<HUDController>.Instance.ReportScore(GameScore.ToString(), "-" + minePenaltyScore.ToString(), Color.red);
                }

                RealPlayer.CurrentHeat = RealPlayer.CurrentHeat + 20;
                RealPlayer.CurrentEnergy = RealPlayer.CurrentEnergy - (int)Mathf.Round(PenaltyConfig.MineCollisionEnergyPenalty - ((PenaltyConfig.MineCollisionEnergyPenalty / 100f) * DamageReduction));

                BonusManager.DecreaseModifier();                
                break;
            // UFO hits change only heat and energy; score and modifier stay as they are.
            case PenaltyType.UfoCollision:
                RealPlayer.CurrentHeat = RealPlayer.CurrentHeat + 5;
                RealPlayer.CurrentEnergy = RealPlayer.CurrentEnergy - (int)Mathf.Round(PenaltyConfig.UfoCollisionEnergyPenalty - ((PenaltyConfig.UfoCollisionEnergyPenalty / 100f) * DamageReduction));
                break;
            // The caller passes the damage, cut by LaserDamageReduction percent: 40 with 25% costs
            // 30 energy. The default of 0 adds heat only.
            case PenaltyType.LaserImpact:
                RealPlayer.CurrentHeat = RealPlayer.CurrentHeat + 0.5f;
                RealPlayer.CurrentEnergy = RealPlayer.CurrentEnergy - (int)Mathf.Round(damage - ((damage / 100f) * LaserDamageReduction));
                break;
        }
    }

    /// <summary>
    /// Regular, Energy and Warp pickups spawn a pooled glow parented to the player so it follows
    /// the ship, and play a sound tied to the player's transform. Only Regular, Mine and Ufo give
    /// score.
    /// </summary>
    public void BonusUp(BonusType bonusType)
    {
        switch (bonusType)
        {
            case BonusType.Regular:
                Transform glow1 = PoolManager.Pools["Pickups"].Spawn("PickupGlow", RealPlayer.PlayerTransform.position, Quaternion.identity);
                glow1.SetParent(RealPlayer.PlayerTransform);
                MasterAudio.PlaySound3DFollowTransformAndForget("PickupRegular", RealPlayer.PlayerTransform);
                RealPlayer.CurrentEnergy = RealPlayer.CurrentEnergy + ScoresConfig.RegularPickupEnergyBonus;
                AddScore(BonusType.Regular);
                // Lowering the count lets PickupsWatcher spawn a replacement on its next tick.
                PickupsOnScene--;
                Singleton<MissionController>.Instance.EarnedPickups++;
                break;
            case BonusType.Energy:
                Transform glow2 = PoolManager.Pools["Pickups"].Spawn("PickupGlow", RealPlayer.PlayerTransform.position, Quaternion.identity);
                glow2.SetParent(RealPlayer.PlayerTransform);
                MasterAudio.PlaySound3DFollowTransformAndForget("PickupLarge", RealPlayer.PlayerTransform);
                RealPlayer.CurrentEnergy = RealPlayer.CurrentEnergy + ScoresConfig.EnergyPickupBonus;
                Singleton<HUDController>.Instance.ReportBonus("+" + ScoresConfig.EnergyPickupBonus.ToString() + " Energy", ColorUtils.HexToRGB("33CC00"));
                break;
            case BonusType.Warp:
                Transform glow3 = PoolManager.Pools["Pickups"].Spawn("PickupGlow", RealPlayer.PlayerTransform.position, Quaternion.identity);
                glow3.SetParent(RealPlayer.PlayerTransform);
                MasterAudio.PlaySound3DFollowTransformAndForget("PickupLarge", RealPlayer.PlayerTransform);
                RealPlayer.CurrentWarpEnergy = RealPlayer.CurrentWarpEnergy + ScoresConfig.WarpEnergyPickupBonus;
                Singleton<HUDController>.Instance.ReportBonus("+" + ScoresConfig.WarpEnergyPickupBonus.ToString() + " Warp Energy", ColorUtils.HexToRGB("FF9900"));
                break;
            case BonusType.Mine:
                AddScore(BonusType.Mine);
                break;
            case BonusType.Ufo:
                AddScore(BonusType.Ufo);
                break;
        }
    }
    
    /// <summary>
    /// Called from Start and from ReplayGame, so both energy pools start full. Speed is stored ×10
    /// and turn speed ×100: a Speed of 50 gives min and start speed 5 and max speed 6.5 (30%
    /// higher), and a TurnSpeed of 200 gives 2, with 8 in slow motion.
    /// </summary>
    void InitPlayers()
    {
        RealPlayer.CurrentEnergy = RealPlayer.MaxEnergy = ShipStats[ShipSkillBonusType.Energy];
        RealPlayer.MinSpeed = RealPlayer.StartingSpeed = ((float)ShipStats[ShipSkillBonusType.Speed] / 10);
        RealPlayer.MaxSpeed = RealPlayer.MinSpeed + (RealPlayer.MinSpeed * 0.30f);
        RealPlayer.CurrentWarpEnergy = RealPlayer.MaxWarpEnergy = ShipStats[ShipSkillBonusType.WarpEnergy];
        RealPlayer.TurningSpeed = ((float)ShipStats[ShipSkillBonusType.TurnSpeed] /100);
        RealPlayer.TurningSpeedSlowmo = RealPlayer.TurningSpeed * 4f;
        RealPlayer.OrbitRechargeSpeed = ShipStats[ShipSkillBonusType.OrbitRechargeSpeed];

        RealPlayer.SetModel(GlobalController.Instance.SelectedShip.ShipId);
    }

    void InitPickups()
    {
        for(int i = 0; i < GlobalController.Instance.SelectedLevel.RPickup.POnLevel; i++)
        {
            // A random point inside a sphere of the level's spawn radius, with z dropped so every
            // pickup lies on the z = 0 plane around the origin.
            Vector3 spawnpoint = UnityEngine.Random.insideUnitSphere * GlobalController.Instance.SelectedLevel.RPickup.PSpawnRadius;
            Pickup pu = PoolManager.Pools["Pickups"].Spawn("Pickup", new Vector3(spawnpoint.x, spawnpoint.y, 0), Quaternion.identity).GetComponent<Pickup>();
            pu.Radius = RRadius;
            pu.FreeRoamRadius = RFreeRoamRadius;
            pu.velocity.y = RVelocity;
            pu.TurningSpeed = RTurningSpeed;
            pu.MinFreeRoamRadius = RMinFreeRoamRadius;
            PickupsOnScene++;
        }
    }

    /// <summary>
    /// ResetPlayer runs before InitPlayers so the ship stats are applied to the freshly reset
    /// player. Pickups already in the scene and PickupsOnScene are left as they are.
    /// </summary>
    public void ReplayGame()
    {
        BonusManager.Reset();
        Singleton<MissionController>.Instance.Reset();
        GameScore = 0;
        EarnedEnergyPickups = 0;
        EarnedWarpEnergyPickups = 0;

        Singleton<HUDController>.Instance.ScoreLabel.text = "0";
        Singleton<HUDController>.Instance.CameraShake.StopShake();

        RealPlayer.ResetPlayer();
        InitPlayers();
        GameState = GameState.Playing;
        
        RealPlayer.PlayPlayerSounds();

        // Integer Random.Range excludes the upper bound, so only the first three spawn points are
        // ever used.
        int spawnPoint = UnityEngine.Random.Range(0, 3);
        RealPlayer.PlayerTransform.position = Spawnpoints[spawnPoint].transform.position;

        // Turns the ship toward the origin. Atan2 gives the world angle to it, and the -90 points
        // the ship's local +Y there: from (10, 0) the direction is (-1, 0), the angle 180°, and
        // the Z rotation 90°.
        Vector3 relativePos = Vector3.zero - RealPlayer.PlayerTransform.position;
        relativePos.Normalize();

        float rotZ = Mathf.Atan2(relativePos.y, relativePos.x) * Mathf.Rad2Deg;
        RealPlayer.PlayerTransform.localRotation = Quaternion.Euler(0, 0, rotZ - 90);
    }

    /// <summary>
    /// Scatters one regular pickup within range of the given position, capped at 60 on screen,
    /// which is separate from the level's own pickup count.
    /// </summary>
    public void SpawnRPickup(Vector3 position, float range)
    {
        if (PickupsOnScene < 60)
        {
            Vector3 spawn = UnityEngine.Random.insideUnitSphere * range + position;
            Pickup pu = PoolManager.Pools["Pickups"].Spawn("Pickup", new Vector3(spawn.x, spawn.y, 0), Quaternion.identity).GetComponent<Pickup>();
            pu.Radius = RRadius;
            pu.FreeRoamRadius = RFreeRoamRadius;
            pu.velocity.y = RVelocity;
            pu.TurningSpeed = RTurningSpeed;
            pu.MinFreeRoamRadius = RMinFreeRoamRadius;
            PickupsOnScene++;
        }
    }

    /// <summary>
    /// Every half second, adds at most one pickup of each kind: a regular one while below the
    /// level's count, and energy or warp ones while both their earned count is below the level's
    /// spawn total and their on-scene count is below its limit. This coroutine changes neither
    /// counter for energy or warp pickups. It loops until the coroutine is stopped or the object is
    /// disabled or destroyed.
    /// </summary>
    public IEnumerator PickupsWatcher()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            if (PickupsOnScene < GlobalController.Instance.SelectedLevel.RPickup.POnLevel)
            {
                Vector3 pos = UnityEngine.Random.insideUnitSphere * GlobalController.Instance.SelectedLevel.RPickup.PSpawnRadius;
                Pickup pu = PoolManager.Pools["Pickups"].Spawn("Pickup", new Vector3(pos.x, pos.y, 0), Quaternion.identity).GetComponent<Pickup>();
                pu.Radius = RRadius;
                pu.FreeRoamRadius = RFreeRoamRadius;
                pu.velocity.y = RVelocity;
                pu.TurningSpeed = RTurningSpeed;
                pu.MinFreeRoamRadius = RMinFreeRoamRadius;
                PickupsOnScene++;
            }

            if (EarnedEnergyPickups < GlobalController.Instance.SelectedLevel.EPickup.PSpawn && EnergyPickupsOnScene < GlobalController.Instance.SelectedLevel.EPickup.POnScene)
            {
                Vector3 pos = UnityEngine.Random.insideUnitSphere * GlobalController.Instance.SelectedLevel.EPickup.PSpawnRadius;
                PoolManager.Pools["Pickups"].Spawn("EnergyPickup", new Vector3(pos.x, pos.y, 0), Quaternion.identity);
            }

            if (EarnedWarpEnergyPickups < GlobalController.Instance.SelectedLevel.WPickup.PSpawn && WarpEnergyPickupsOnScene < GlobalController.Instance.SelectedLevel.WPickup.POnScene)
            {
                Vector3 pos = UnityEngine.Random.insideUnitSphere * GlobalController.Instance.SelectedLevel.WPickup.PSpawnRadius;
                PoolManager.Pools["Pickups"].Spawn("WarpEnergyPickup", new Vector3(pos.x, pos.y, 0), Quaternion.identity);
            }
        }
    }

    /// <summary>
    /// Does nothing when no power-ups are stored. It adds a quarter of each maximum and then
    /// clamps, so with max 100 and current 90 the energy ends at 100, not 115. The lower count is
    /// saved at once, and the HUD shows the remaining number or hides the button when none are
    /// left.
    /// </summary>
    public void UsePowerup()
    {
        if (GlobalController.Instance.PowerUps > 0)
        {
            MasterAudio.PlaySoundAndForget("PowerUp");
            RealPlayer.CurrentEnergy = RealPlayer.CurrentEnergy + (RealPlayer.MaxEnergy / 4);
            RealPlayer.CurrentWarpEnergy = RealPlayer.CurrentWarpEnergy + (RealPlayer.MaxWarpEnergy / 4);
            RealPlayer.CurrentEnergy = Mathf.Clamp(RealPlayer.CurrentEnergy, 0, RealPlayer.MaxEnergy);
            RealPlayer.CurrentWarpEnergy = Mathf.Clamp(RealPlayer.CurrentWarpEnergy, 0, RealPlayer.MaxWarpEnergy);
            GlobalController.Instance.PowerUps--;
            GlobalController.Instance.SaveState();
            if (GlobalController.Instance.PowerUps > 0)
                Singleton<HUDController>.Instance.PowerupNR.text = GlobalController.Instance.PowerUps.ToString();
            else
                Singleton<HUDController>.Instance.PowerupGO.SetActive(false);
        }
    }

}
