// Plain stand-in for Stan's Assets' GooglePlayManager (achievements and leaderboards): no network.
// Unlocks and scores are recorded and printed; the results are dispatched on a later frame.
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    /// <summary>Every achievement id unlocked, in order.</summary>
    public static List<string> UnlockedAchievements = new List<string>();

    /// <summary>Every score submitted: leaderboard name and score, in order.</summary>
    public static List<KeyValuePair<string, long>> SubmittedScores = new List<KeyValuePair<string, long>>();

    static GooglePlayManager()
    {
        Engine.OnReset += () =>
        {
            UnlockedAchievements.Clear();
            SubmittedScores.Clear();
        };
    }

    public void UnlockAchievement(string achievementName)
    {
        UnlockedAchievements.Add(achievementName);
        Engine.Print("Play Games: achievement " + achievementName + " unlocked");
        DispatchLater("achievement_updated", new GP_GamesResult(true, "Achievement " + achievementName + " unlocked"));
    }

    public void SubmitScore(string leaderboardName, long score)
    {
        SubmittedScores.Add(new KeyValuePair<string, long>(leaderboardName, score));
        Engine.Print("Play Games: score " + score + " submitted to " + leaderboardName);
        DispatchLater("score_submited", new GP_GamesResult(true, "Score " + score + " submitted to " + leaderboardName));
    }

    public void ShowAchievementsUI()
    {
        Engine.Print("Play Games: achievements shown");
    }

    public void ShowLeaderBoard(string leaderboardName)
    {
        Engine.Print("Play Games: leaderboard " + leaderboardName + " shown");
    }

    private void DispatchLater(string eventName, object data)
    {
        Engine.Later(() =>
        {
            if (this != null)
            {
                dispatch(eventName, data);
            }
        });
    }
}
