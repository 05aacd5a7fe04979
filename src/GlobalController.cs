using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;

/// <summary>
/// The one object that lives through all scenes. It loads the ships and levels data, holds the
/// selection, the player's progress and balances, and keeps the save (Player as JSON, the same
/// text as the cloud snapshots) and the sound settings in PlayerPrefs.
/// </summary>
public class GlobalController : Singleton<GlobalController>
{
    public bool DebugMode = false;

    public LevelZone SelectedZone { get; set; }
    public LevelNode SelectedLevel { get; set; }
    public Ship SelectedShip { get; set; }
    public string LevelToLoad { get; set; }

    public Player Player { get; set; }

    // Balances; SaveState copies them into Player's _PlayerCredits, _PlayerExp and _PowerUps.
    public int PlayerCredits { get; set; }
    public int PlayerExp { get; set; }
    public int PowerUps { get; set; }

    public float SfxVolume { get; set; }
    public float MusicVolume { get; set; }

    ShipsDataContainer ShipsData;
    LevelsDataContainer LevelsData;

    /// <summary>
    /// Runs when Instance first makes this object, so the data and the save are ready before any
    /// caller uses them. A new player owns ship 1 and has level 1 of zone 1 unlocked.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        XmlSerializer ShipsSerializer = new XmlSerializer(typeof(ShipsDataContainer));
        ShipsData = (ShipsDataContainer)ShipsSerializer.Deserialize(new StringReader(Resources.Load<TextAsset>("Ships").text));
        XmlSerializer LevelsSerializer = new XmlSerializer(typeof(LevelsDataContainer));
        LevelsData = (LevelsDataContainer)LevelsSerializer.Deserialize(new StringReader(Resources.Load<TextAsset>("Levels").text));

        SfxVolume = PlayerPrefs.GetFloat("SfxVolume", 1f);
        MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);

        if (PlayerPrefs.HasKey("Player"))
        {
            Player = JsonConvert.DeserializeObject<Player>(PlayerPrefs.GetString("Player"));
        }
        else
        {
            Player = new Player();
            Player.PlayerShipsIds.Add(1);
            Player.UnlockLevel(1, 1);
        }
        LoadFromSave();

        SelectedShip = GetShip(1);
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public Ship GetShip(int ShipId)
    {
        foreach (Ship InnerShip in ShipsData.Ships)
            if (InnerShip.ShipId.Equals(ShipId))
                return InnerShip;
        return null;
    }

    public LevelZone GetLevelZone(int ZoneId)
    {
        foreach (LevelZone Zone in LevelsData.LevelZones)
            if (Zone.ZoneId.Equals(ZoneId))
                return Zone;
        return null;
    }

    /// <summary>
    /// Selects the ship only if the player has it unlocked.
    /// </summary>
    public void SetActiveShip(int ShipId)
    {
        if (Player.IsShipUnlocked(ShipId))
            SelectedShip = GetShip(ShipId);
    }

    public void AddCredits(int Credits)
    {
        PlayerCredits += Credits;
        SaveState();
    }

    public void MinusCredits(int Credits)
    {
        PlayerCredits -= Credits;
        SaveState();
    }

    public void AddExp(int Exp)
    {
        PlayerExp += Exp;
        SaveState();
    }

    public void AddExpCredits(int Exp, int Credits)
    {
        PlayerExp += Exp;
        PlayerCredits += Credits;
        SaveState();
    }

    public void AddPowerUps(int Count)
    {
        PowerUps += Count;
        SaveState();
    }

    public void SaveState()
    {
        Player._PlayerCredits = PlayerCredits;
        Player._PlayerExp = PlayerExp;
        Player._PowerUps = PowerUps;
        PlayerPrefs.SetString("Player", JsonConvert.SerializeObject(Player));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Takes the balances back from Player after it was loaded or replaced by a cloud save.
    /// </summary>
    public void LoadFromSave()
    {
        PlayerCredits = Player._PlayerCredits;
        PlayerExp = Player._PlayerExp;
        PowerUps = Player._PowerUps;
    }

    public void SaveSoundSettings(float Sfx, float Music)
    {
        SfxVolume = Sfx;
        MusicVolume = Music;
        PlayerPrefs.SetFloat("SfxVolume", Sfx);
        PlayerPrefs.SetFloat("MusicVolume", Music);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// True when the skill is not learned yet, its ship is unlocked, every required skill is
    /// learned, and the player has at least SkillRequiredEnergy credits and SkillRequiredExp exp.
    /// </summary>
    public bool SkillCanBeLearned(int ShipId, int SkillId)
    {
        ShipSkill Skill = GetShip(ShipId).GetSkill(SkillId);

        if (Player.IsSkillUnlocked(ShipId, SkillId) || !Player.IsShipUnlocked(ShipId))
            return false;

        foreach (int RequiredSkillId in Skill.RequiredSkillsIds)
            if (!Player.IsSkillUnlocked(ShipId, RequiredSkillId))
                return false;

        return PlayerCredits >= Skill.SkillRequiredEnergy && PlayerExp >= Skill.SkillRequiredExp;
    }

    /// <summary>
    /// Pays the skill's credits and exp and unlocks it; UnlockSkill may unlock a ship, which
    /// saves too.
    /// </summary>
    public bool LearnSkill(int ShipId, int SkillId)
    {
        if (!SkillCanBeLearned(ShipId, SkillId))
            return false;

        ShipSkill Skill = GetShip(ShipId).GetSkill(SkillId);
        PlayerCredits -= Skill.SkillRequiredEnergy;
        PlayerExp -= Skill.SkillRequiredExp;
        Player.UnlockSkill(ShipId, SkillId);
        SaveState();
        return true;
    }

    /// <summary>
    /// Number of the zone's levels with a best score, shown as "Completed N of 10".
    /// </summary>
    public int UnlockedLevels(int ZoneId)
    {
        int Count = 0;
        foreach (LevelNode Node in GetLevelZone(ZoneId).ZoneNodes)
            if (Player.IsLevelScored(ZoneId, Node.NodeId))
                Count++;
        return Count;
    }

    /// <summary>
    /// A zone is open once its level 1 is unlocked.
    /// </summary>
    public bool IsZoneUnlocked(MenuZones Zone)
    {
        return Player.IsLevelUnlocked((int)Zone, 1);
    }

    /// <summary>
    /// Awards exactly what HUDController.LevelWin shows, with BonusMultiplier read before
    /// CheckAchievements changes it: a new high score pays base + ceil(base x multiplier), a repeat
    /// ceil((base + base x multiplier) / 2). Then records the score, unlocks the levels that name
    /// this one as parent, opens the child zones once every level here has a score, and saves.
    /// </summary>
    public void AddWinBonus(int GameScore, bool NewHighScore)
    {
        LevelNode Level = SelectedLevel;
        float Multiplier = Player.BonusMultiplier;

        if (NewHighScore)
        {
            PlayerCredits += Level.Credits + Mathf.CeilToInt(Level.Credits * Multiplier);
            PlayerExp += Level.Exp + Mathf.CeilToInt(Level.Exp * Multiplier);
        }
        else
        {
            PlayerCredits += Mathf.CeilToInt((Level.Credits + Level.Credits * Multiplier) / 2f);
            PlayerExp += Mathf.CeilToInt((Level.Exp + Level.Exp * Multiplier) / 2f);
        }

        int ZoneId = SelectedZone.ZoneId;
        Player.SetScore(ZoneId, Level.NodeId, GameScore);

        foreach (LevelNode Node in SelectedZone.ZoneNodes)
            if (Node.ParentNodes.Contains(Level.NodeId))
                Player.UnlockLevel(ZoneId, Node.NodeId);

        if (UnlockedLevels(ZoneId) == SelectedZone.ZoneNodes.Count)
            foreach (LevelZone Zone in LevelsData.LevelZones)
                if (Zone.ParentZoneId == ZoneId)
                    Player.UnlockLevel(Zone.ZoneId, 1);

        Player.CheckAchievements();
        Singleton<GoogleGame>.Instance.SubmitSinglePlayerScore(Player.GetPlayerScore());
        SaveState();
    }
}
