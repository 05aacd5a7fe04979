/*
 * Gives the player's experience, credits, score and power-up count as display strings, with "0"
 * while no Player is loaded, and starts the anti-cheat detectors when the menu starts.
 */
using UnityEngine;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;

public class MenuHeader : MonoBehaviour 
{
    public string PlayerExpStr
    {
        get 
        { 
            if(Singleton<GlobalController>.Instance.Player != null) {
                // The explicit "0" is needed because '#' placeholders print no digit for zero,
                // which leaves only spaces that Trim would turn into an empty string.
                if(Singleton<GlobalController>.Instance.PlayerExp == 0) 
                {
                    return "0";
                }
                // The spaces in the format are literal, which gives groups of three that do not
                // depend on culture; Trim removes the unused leading ones, so 1234567 shows as "1
                // 234 567".
                return Singleton<GlobalController>.Instance.PlayerExp.ToString("### ### ### ###").Trim();
            }
            return "0";
        }
    }

    public string PlayerCreditsStr
    {
        get
        {
            if(Singleton<GlobalController>.Instance.Player != null) {
                if(Singleton<GlobalController>.Instance.PlayerCredits == 0) {
                    return "0";
                }
                return Singleton<GlobalController>.Instance.PlayerCredits.ToString("### ### ### ###").Trim();            
            }
            return "0";
        }
    }

    public string PlayerScoreStr
    {
        get
        {
            if(Singleton<GlobalController>.Instance.Player != null) {
                if(Singleton<GlobalController>.Instance.Player.GetPlayerScore() == 0) {
                    return "0";
                }
                return Singleton<GlobalController>.Instance.Player.GetPlayerScore().ToString("### ### ### ###").Trim();
            }
            return "0";
        }
    }

    public string PowerPacksStr
    {
        get
        {
            if(Singleton<GlobalController>.Instance.Player != null) {
                if(Singleton<GlobalController>.Instance.PowerUps == 0) {
                    return "0";
                }
                return Singleton<GlobalController>.Instance.PowerUps.ToString();
            }
            return "0";
        }
    }

    void Start()
    {        
        // Tampering with obscured values quits the application, while a detected speed hack is
        // only logged.
        ObscuredCheatingDetector.StartDetection (OnObscuredTypeCheatingDetected);
        SpeedHackDetector.StartDetection(OnSpeedHackDetected);
        System.GC.Collect();
    }

    void OnSpeedHackDetected()
    {
        Debug.Log("Gotcha!");
    }

    void OnObscuredTypeCheatingDetected()
    {
        Application.Quit();
    }
}
