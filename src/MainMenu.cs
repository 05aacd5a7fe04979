/*
 * Drives the main menu: highlights the selected ship, shows only unlocked ship buttons, applies
 * and stores sound settings, opens dialogs, leaderboards and achievements, and starts save and
 * restore requests through GoogleGame.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MainMenu : MonoBehaviour 
{
	public GameObject R1;
	public GameObject R2;
	public GameObject R3;
	public GameObject R4;
	public GameObject R5;
	public GameObject R6;
	public bool SaveInProgress = false;
	public bool LoadInProgress = false;

	public string LastSavedGame {get;set;}
	
	void Start () 
	{
		LastSavedGame = "No saved data";
		SelectShip();
		
		LeanTween.delayedCall(1f, ()=>{
			MasterAudio.MasterVolumeLevel = Singleton<GlobalController>.Instance.SfxVolume;
        	MasterAudio.PlaylistMasterVolume = Singleton<GlobalController>.Instance.MusicVolume;	
		});

        LastSavedGame = Singleton<GoogleGame>.Instance.SnapshotName;
	}

	void OnEnable()
	{
		UpdateShipStatus();		
	}

	void SelectShip()
	{
		// The selection is shown by sending the PlayMaker click event to the matching R1 to R6
		// button, as if it were clicked; ship ids outside 1 to 6 select nothing.
		int id = Singleton<GlobalController>.Instance.SelectedShip.ShipId;
		switch(id)
		{
			case 1: R1.GetComponent<PlayMakerFSM>().SendEvent("NGUI / ON CLICK"); break;
			case 2: R2.GetComponent<PlayMakerFSM>().SendEvent("NGUI / ON CLICK"); break;
			case 3: R3.GetComponent<PlayMakerFSM>().SendEvent("NGUI / ON CLICK"); break;
			case 4: R4.GetComponent<PlayMakerFSM>().SendEvent("NGUI / ON CLICK"); break;
			case 5: R5.GetComponent<PlayMakerFSM>().SendEvent("NGUI / ON CLICK"); break;
			case 6: R6.GetComponent<PlayMakerFSM>().SendEvent("NGUI / ON CLICK"); break;
		}
	}

	public void ShowExitDlg()
	{
		UIWindow.GetWindow(DialogController.EXIT_DLG).Show();
	}

	public void ApplicationQuit()
	{
		Application.Quit();
	}

	public void ShowOptionsDlg()
	{
		UIWindow.GetWindow(DialogController.OPTIONS_DLG).Show();
	}

	public void ShowRankingSelectDlg()
	{
		UIWindow.GetWindow(DialogController.RANKING_SELECT_DLG).Show();
	}

	public void ApplySoundSettings()
	{
		// Reads the sliders by object name, so both objects must exist in the scene when this
		// runs; the values go to MasterAudio at once and are stored through SaveSoundSettings.
		float ss = GameObject.Find("SFXVolume").GetComponent<UISlider>().value;
		float sm = GameObject.Find("MusicVolume").GetComponent<UISlider>().value;
		MasterAudio.MasterVolumeLevel = ss;
        MasterAudio.PlaylistMasterVolume = sm;
        Singleton<GlobalController>.Instance.SaveSoundSettings(ss, sm);
	}

	public void ShowLeaderboard()
	{
		LeanTween.delayedCall(1f, ()=>{
			Singleton<GoogleGame>.Instance.ShowSinglePlayerLeaderboardUI();       
		});
	}

	public void ShowAchievements()
	{
		LeanTween.delayedCall(1f, ()=>{
			Singleton<GoogleGame>.Instance.ShowAchievementsUI();       
		});
	}

    public void SaveGame()
    {
        // The status text changes on every call, but a save starts only while SaveInProgress is
        // false; this class never clears SaveInProgress.
        LastSavedGame = "Please wait, saving data ...";
        if(!SaveInProgress) 
    	{
	    	SaveInProgress = true;
	        Singleton<GoogleGame>.Instance.SaveGameSnapshot();
	    }
    }

    public void LoadSavedGame()
    {		
    	// LoadInProgress guards RestoreState in the same way.
    	if(!LoadInProgress) 
    	{
			LoadInProgress = true;	        
	        Singleton<GoogleGame>.Instance.RestoreState();
	    }
    }

    /// <summary>
    /// Runs on each OnEnable: shows each ship button only if that ship is unlocked, then sends the
    /// selection click again; does nothing while no Player is loaded.
    /// </summary>
    public void UpdateShipStatus()
    {
    	// Update ship purchacing ability status.
        if(Singleton<GlobalController>.Instance.Player != null)
        {
			if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(1))
			{	
				R1.SetActive(true);			
			} 
			else 
			{
				R1.SetActive(false);			
			}

			if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(2))
			{	
				R2.SetActive(true);			
			} 
			else 
			{
				R2.SetActive(false);			
			}

			if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(3))
			{	
				R3.SetActive(true);			
			} 
			else 
			{
				R3.SetActive(false);			
			}

			if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(4))
			{	
				R4.SetActive(true);			
			} 
			else 
			{
				R4.SetActive(false);			
			}

			if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(5))
			{	
				R5.SetActive(true);			
			} 
			else 
			{
				R5.SetActive(false);			
			}

			if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(6))
			{	
				R6.SetActive(true);			
			} 
			else 
			{
				R6.SetActive(false);			
			}

			SelectShip();
		}
    }    	
}
