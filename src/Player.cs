/*
 * Holds one player's saved progress: currencies, unlocked ships, per-ship skills, level records
 * and play time. Skill and ship checks combine stored IDs with the iap flags. A ship also counts
 * as unlocked once every skill of the ship GetShip returns for the previous ID is unlocked.
 * UnlockSkill cascades into UnlockShip when the skill carries an Unlock bonus, and UnlockShip
 * saves state through GlobalController. Level methods match entries on ZoneId and ZoneNodeId, and
 * CheckAchievements maps TimePlayed onto achievements and BonusMultiplier.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class Player
{
    public int _PlayerCredits { get; set; }
    public int _PlayerExp { get; set; }
    public int _PowerUps { get; set; }

    /// <summary>
    /// Ship IDs unlocked directly; UnlockShip adds each ID at most once and rebuilds the list if it
    /// is null.
    /// </summary>
    public List<int> PlayerShipsIds { get; set; }
    /// <summary>
    /// Maps a ship ID to the skill IDs unlocked on that ship; UnlockSkill keeps each list free of
    /// duplicates.
    /// </summary>
    public Dictionary<int, List<int>> PlayerSkillsIds { get; set; }
    /// <summary>
    /// One entry per unlocked level; BestScore starts at 0, so an entry can be unlocked yet
    /// unscored.
    /// </summary>
    public List<PlayerLevel> PlayerLevels { get; set; }

    public bool IsReal { get; set; }
    public bool IsTutorialCompleted { get; set; }
    public bool IsWeaponIntroCompleted { get; set; }

    public string PlayerName { get; set; }
    public float TimePlayed { get; set; }
    /// <summary>
    /// Written only by CheckAchievements, which sets it to the value for the highest TimePlayed
    /// threshold reached.
    /// </summary>
    public float BonusMultiplier { get; set; }

    /// <summary>
    /// Each flag grants one fixed skill in IsSkillUnlocked and the next ship ID in IsShipUnlocked,
    /// e.g. iap5 grants skill 3 on ship 1 and ship 2 itself.
    /// </summary>
    public bool iap5 = false;
    public bool iap6 = false;
    public bool iap7 = false;
    public bool iap8 = false;
    public bool iap9 = false;
    public bool iap15 = false;


    public Player()
    {
        PlayerShipsIds = new List<int>();
        PlayerSkillsIds = new Dictionary<int, List<int>>();
        PlayerLevels = new List<PlayerLevel>();
    }

    /// <summary>
    /// Flag-granted skills are checked first, so they report unlocked even when absent from
    /// PlayerSkillsIds; a null dictionary or a ship with no entry gives false.
    /// </summary>
    public bool IsSkillUnlocked(int ShipId, int SkillId)
    {
        if(iap5 && ShipId == 1 && SkillId == 3)
        {
            return true;
        }

        if(iap6 && ShipId == 2 && SkillId == 3)
        {
            return true;
        }

        if(iap7 && ShipId == 3 && SkillId == 15)
        {
            return true;
        }

        if(iap8 && ShipId == 4 && SkillId == 9)
        {
            return true;
        }

        if(iap9 && ShipId == 5 && SkillId == 12)
        {
            return true;
        }

        if (PlayerSkillsIds != null && PlayerSkillsIds.ContainsKey(ShipId) && PlayerSkillsIds[ShipId].Contains(SkillId))
            return true;
        return false;
    }

    /// <summary>
    /// Adding a skill that is already unlocked leaves the list unchanged.
    /// </summary>
    public void UnlockSkill(int ShipId, int SkillId)
    {
        // The skill definition is fetched first so that its Unlock bonus can be checked after the
        // ID is recorded.
        ShipSkill Skill = Singleton<GlobalController>.Instance.GetShip(ShipId).GetSkill(SkillId);

        if (PlayerSkillsIds != null)
        {
            if (PlayerSkillsIds.ContainsKey(ShipId))
            {
                if (!PlayerSkillsIds[ShipId].Contains(SkillId))
                    PlayerSkillsIds[ShipId].Add(SkillId);
            }
            else
            {
                List<int> Skills = new List<int>();
                Skills.Add(SkillId);
                PlayerSkillsIds.Add(ShipId, Skills);
            }
        }
        else
        {
            // A null dictionary is rebuilt holding only this ship's single-skill list.
            PlayerSkillsIds = new Dictionary<int, List<int>>();
            List<int> Skills = new List<int>();
            Skills.Add(SkillId);
            PlayerSkillsIds.Add(ShipId, Skills);	
        }

        // IsUnlockShip returns the ship ID carried by an Unlock bonus, or 0; only a positive ID
        // reaches UnlockShip, which is the only step here that saves state.
        if (Skill.IsUnlockShip() > 0)
            UnlockShip(Skill.IsUnlockShip());
    }

    /// <summary>
    /// Records the ship at most once, rebuilding a null list, and saves through GlobalController
    /// even when the ship was already stored.
    /// </summary>
    public void UnlockShip(int ShipId)
    {
		if (PlayerShipsIds != null)
		{
            if (!PlayerShipsIds.Contains(ShipId))
                PlayerShipsIds.Add(ShipId);
        }
        
		else
		{
			PlayerShipsIds = new List<int>();
			PlayerShipsIds.Add(ShipId);
		}
		
		Singleton<GlobalController>.Instance.SaveState();
    }

    /// <summary>
    /// Checks run in order: stored ID, then the iap flag for that ship, then the skills of the
    /// previous ship. For ShipId 3 that is not stored and has iap6 false, the result is true only
    /// when every skill of the ship GetShip returns for 2 is unlocked.
    /// </summary>
    public bool IsShipUnlocked(int ShipId)
    {
        ObscuredBool ret = false;
        if (PlayerShipsIds.Contains(ShipId))
            return true;
        
        if(ShipId == 2 && iap5)
        {
           return true;
        }

        if(ShipId == 3 && iap6)
        {
            return true;
        }

        if(ShipId == 4 && iap7)
        {
            return true;
        }

        if(ShipId == 5 && iap8)
        {
            return true;
        }

        if(ShipId == 6 && iap9)
        {
            return true;
        }

        // The skill checks below query GlobalController's Player rather than this instance, using
        // the fetched ship's own ShipId.
        Ship InnerShip = Singleton<GlobalController>.Instance.GetShip(ShipId - 1);

        // Starts true, so a ship with no skills unlocks the next one; the first locked skill sets
        // it to false and ends the loop.
        ret = true;
        foreach (ShipSkill InnerSkill in InnerShip.ShipSkills)
        {
            if (!Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(InnerShip.ShipId, ((InnerSkill.SkillId))))
            {
                ret = false;
                break;
            }
        }
        return ret;
    }
	
	/// <summary>
	/// Uses IsShipUnlocked, so Remove is also reached for flag- or skill-derived unlocks;
	/// List.Remove does nothing when the ID is not stored.
	/// </summary>
	public void RemoveShipUnlocked(int ShipId)
	{
		if (IsShipUnlocked(ShipId))
			PlayerShipsIds.Remove(ShipId);
	}

    public void UnlockLevel(int ZoneId, int ZoneNodeId)
    {
        if (PlayerLevels != null)
        {
            if (!IsLevelUnlocked(ZoneId, ZoneNodeId))
            {
                PlayerLevels.Add(new PlayerLevel(ZoneId, ZoneNodeId, 0));
            }
        }
        else
        {
            PlayerLevels = new List<PlayerLevel>();
            PlayerLevels.Add(new PlayerLevel(ZoneId, ZoneNodeId, 0));
        }
    }

    public bool IsLevelUnlocked(int ZoneId, int ZoneNodeId)
    {
        if (PlayerLevels != null)
        {
            foreach (PlayerLevel Level in PlayerLevels)
                if (Level.ZoneId.Equals(ZoneId))
                    if (Level.ZoneNodeId.Equals(ZoneNodeId))
                        return true;
        }
        return false;
    }

    /// <summary>
    /// True only when the matching entry has a positive BestScore, so a freshly unlocked level with
    /// score 0 counts as unscored.
    /// </summary>
    public bool IsLevelScored(int ZoneId, int ZoneNodeId)
    {
        if (PlayerLevels != null)
        {
            foreach (PlayerLevel Level in PlayerLevels)
                if (Level.ZoneId.Equals(ZoneId))
                    if (Level.ZoneNodeId.Equals(ZoneNodeId))
                        if ((int)Level.BestScore > 0)
                            return true;
        }
        return false;
    }

    public bool IsLevelLocked(int ZoneId, int ZoneNodeId)
    {
        return !IsLevelUnlocked(ZoneId, ZoneNodeId);
    }

    /// <summary>
    /// Returns the first matching entry's best score, or 0 when the level has no entry.
    /// </summary>
    public int GetLevelBestScore(int ZoneId, int ZoneNodeId)
    {
        foreach(PlayerLevel Level in PlayerLevels)
            if(Level.ZoneId.Equals(ZoneId))
                if(Level.ZoneNodeId.Equals(ZoneNodeId))
                    return (int)Level.BestScore;
        return 0;
    }

    /// <summary>
    /// Only raises the best score: with a best of 50, a score of 40 is ignored and a score of 70
    /// replaces it. A level without an entry is not added, so UnlockLevel must run first or the
    /// score is dropped.
    /// </summary>
    public void SetScore(int ZoneId, int ZoneNodeId, int Score)
    {
        foreach (PlayerLevel Level in PlayerLevels)
        {
            if (Level.ZoneId.Equals(ZoneId))
            {
                if (Level.ZoneNodeId.Equals(ZoneNodeId))
                {
                    if ((int)Level.BestScore < Score)
                        Level.BestScore = Score;
                }
            }
        }
    }

    /// <summary>
    /// Sums BestScore over every level entry, e.g. best scores of 120, 0 and 80 give 200.
    /// </summary>
    public ObscuredInt GetPlayerScore()
    {
        ObscuredInt Ret = 0;
        foreach (PlayerLevel Level in PlayerLevels)
            Ret += (int)Level.BestScore;
        return Ret;
    }
	
    /// <summary>
    /// Thresholds are checked in ascending order, and each one reached overwrites BonusMultiplier,
    /// so the highest wins. TimePlayed 5000 passes 0, 1800 and 4500, requests three achievements
    /// and leaves 0.1. Every call requests all earned achievements again, and below 1800
    /// BonusMultiplier keeps its previous value.
    /// </summary>
    public void CheckAchievements()
    {
        if (TimePlayed >= 0)
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_spaceman");

        if (TimePlayed >= 1800)
        {
            this.BonusMultiplier = 0.05f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_sergeant");
        }

        if (TimePlayed >= 4500)
        {
            this.BonusMultiplier = 0.1f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_staff_sergeant");
        }

        if (TimePlayed >= 6900)
        {
            this.BonusMultiplier = 0.15f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_master_sergeant");
        }

        if (TimePlayed >= 9300)
        {
            this.BonusMultiplier = 0.20f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_chief_master_sergeant");
        }

        if (TimePlayed >= 11700)
        {
            this.BonusMultiplier = 0.25f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_command_chief_master_sergeant");
        }

        if (TimePlayed >= 14100)
        {
            this.BonusMultiplier = 0.30f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_second_lieutenant");
        }

        if (TimePlayed >= 16500)
        {
            this.BonusMultiplier = 0.35f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_first_lieutenant");
        }

        if (TimePlayed >= 18900)
        {
            this.BonusMultiplier = 0.40f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_captain");
        }

        if (TimePlayed >= 21500)
        {
            this.BonusMultiplier = 0.45f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_major");
        }

        if (TimePlayed >= 25000)
        {
            this.BonusMultiplier = 0.50f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_lieutenant_colonel");
        }

        if (TimePlayed >= 27000)
        {
            this.BonusMultiplier = 0.55f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_colonel");
        }

        if (TimePlayed >= 29000)
        {
            this.BonusMultiplier = 0.60f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_brigadier_general");
        }

        if (TimePlayed >= 32000)
        {
            this.BonusMultiplier = 0.65f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_major_general");
        }

        if (TimePlayed >= 35000)
        {
            this.BonusMultiplier = 0.70f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_lieutenant_general");
        }

        if (TimePlayed >= 45000)
        {
            this.BonusMultiplier = 0.75f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_general_chief_of_staff");
        }

        if (TimePlayed >= 55000)
        {
            this.BonusMultiplier = 0.80f;
            Singleton<GoogleGame>.Instance.UnlockAchievement("achievement_general_of_space_force");
        }
    }
}
