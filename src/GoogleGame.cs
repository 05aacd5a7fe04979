/*
 * Connects the game to Google Play Games. It signs the player in, unlocks achievements and submits
 * scores to one leaderboard. It also saves and restores the Player object as a cloud snapshot.
 * Awake registers the connection, manager and saved-game listeners and connects after 1.5 seconds
 * if not yet connected, and OnDestroy removes those listeners. On connect, the list of saves is
 * fetched, the save named Orbitarium is loaded into gSnapshot, and its modification time is shown
 * on the main menu. SaveGameData writes a screenshot and the Player as JSON under that same name,
 * and RestoreState applies gSnapshot to GlobalController only when the user asks.
 */
using UnityEngine;
using UnionAssets.FLE;
using System.Collections;
using System;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

public class GoogleGame : Singleton<GoogleGame>
{
    /// <summary>
    /// Last snapshot loaded by ActionGameSaveLoaded. It stays null until a load succeeds, and while
    /// it is null RestoreState reports that there are no saved games.
    /// </summary>
    private GP_Snapshot gSnapshot;
    /// <summary>
    /// Text shown for the last save. It holds a placeholder until a snapshot loads, then the
    /// formatted modification time.
    /// </summary>
    public string SnapshotName { get; set; }
    /// <summary>
    /// Leaderboard id used both for score submission and for the leaderboard UI.
    /// </summary>
    private ObscuredString SinglePlayerLeaderboard = "leaderboard_best_scores";

    private static System.Action adj;

    private void Awake()
    {
        // Keeps this object across scene loads, so its listeners and gSnapshot stay in place when
        // scenes change.
        DontDestroyOnLoad(this);
        SnapshotName = "No saved data";
        // Listeners are registered by event name, so these strings must match the names the
        // connection and manager dispatch. OnDestroy removes the same set by the same names.
        SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", OnPlayerConnected);
        SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_disconnected", OnPlayerDisconnected);
        SA_Singleton<GooglePlayConnection>.instance.addEventListener("connection_result_received", OnConnectionResult);

        SA_Singleton<GooglePlayManager>.instance.addEventListener("achievement_updated", OnAchievementUpdated);
        SA_Singleton<GooglePlayManager>.instance.addEventListener("score_submited", OnScoreSubmited);

        // ActionNewGameSaveRequest is also hooked to the saved-games manager, so a save requested
        // through that manager runs SaveGameData too.
        GooglePlaySavedGamesManager.ActionNewGameSaveRequest += ActionNewGameSaveRequest;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
        GooglePlaySavedGamesManager.ActionConflict += ActionConflict;

        // initilize GooglePlayConnection here
        if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            // The connect is scheduled 1.5 seconds later rather than run inside Awake. When
            // already connected, nothing is scheduled.
            LeanTween.delayedCall(1.5f, delegate ()
            {
                SA_Singleton<GooglePlayConnection>.instance.connect();
            });
        }

    }

    private void Start()
    {

    }

    private void OnDestroy()
    {

        // Each group of listeners is removed only if its singleton still reports that it exists.
        if (!SA_Singleton<GooglePlayConnection>.IsDestroyed)
        {

            SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected", OnPlayerConnected);
            SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_disconnected", OnPlayerDisconnected);
            SA_Singleton<GooglePlayConnection>.instance.removeEventListener("connection_result_received", OnConnectionResult);

        }

        if (!SA_Singleton<GooglePlayManager>.IsDestroyed)
        {
            SA_Singleton<GooglePlayManager>.instance.removeEventListener("achievement_updated", OnAchievementUpdated);
            SA_Singleton<GooglePlayManager>.instance.removeEventListener("score_submited", OnScoreSubmited);
        }

        if (SA_Singleton<GooglePlaySavedGamesManager>.HasInstance)
        {
            GooglePlaySavedGamesManager.ActionNewGameSaveRequest -= ActionNewGameSaveRequest;
            GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
            GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
        }
    }


    private void OnPlayerDisconnected()
    {
        Debug.Log("Player Disconnected");
    }

    private void OnPlayerConnected()
    {
        Debug.Log("Player Connected");
        // Subscribes a one-shot handler before asking for the list. ActionAvailableGameSavesLoaded
        // removes itself when the result arrives.
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
        SA_Singleton<GooglePlaySavedGamesManager>.instance.LoadAvailableSavedGames();
    }

    private void OnConnectionResult(CEvent e)
    {
        var result = e.data as GooglePlayConnectionResult;
        Debug.Log("Connection Resul:  " + result.code.ToString());
    }

    private void OnScoreSubmited(CEvent e)
    {
        var result = e.data as GP_GamesResult;
        Debug.Log("Score Submit Resul:  " + result.message);
    }

    private void OnAchievementUpdated(CEvent e)
    {
        var result = e.data as GP_GamesResult;
        Debug.Log("Achievement Update Result:  " + result.message);
    }

    public void UnlockRank1()
    {

        // Like the other public Google Play calls below, this does nothing when not connected and
        // gives the user no message.
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievement("achievement_spaceman");
        }

    }

    public void UnlockAchievement(string ach)
    {

        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievement(ach);
        }

    }

    public void SubmitSinglePlayerScore(ObscuredInt score)
    {

        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            SA_Singleton<GooglePlayManager>.instance.SubmitScore(SinglePlayerLeaderboard, score);
            Debug.Log("Submited Score:" + score.ToString() + " for " + SinglePlayerLeaderboard);
        }

    }

    public void ShowAchievementsUI()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            SA_Singleton<GooglePlayManager>.instance.ShowAchievementsUI();
        }

    }

    public void ShowSinglePlayerLeaderboardUI()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoard(SinglePlayerLeaderboard);
        }

    }

    public void SaveGameSnapshot()
    {
        // When connected, this calls the save handler directly. Otherwise it shows a dialog and
        // does not queue the save.
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
            ActionNewGameSaveRequest();
        else
        {
            Singleton<DialogController>.Instance.DialogMessage = "You are not connected to Google Play services.";
            Singleton<DialogController>.Instance.ShowDlg();
        }
    }

    public void ActionNewGameSaveRequest()
    {
        // The save runs as a coroutine because the screenshot has to be read at the end of a
        // frame.
        StartCoroutine(SaveGameData());
    }

    void ActionAvailableGameSavesLoaded(GooglePlayResult res)
    {

        // Unsubscribes first, so each subscription made in OnPlayerConnected or
        // ActionGameSaveResult handles one list result.
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;

        if (res.isSuccess)
        {
            // A load is requested only when the list is non-empty. It asks for the fixed name that
            // SaveGameData writes, and the outcome comes back through ActionGameSaveLoaded.
            if (SA_Singleton<GooglePlaySavedGamesManager>.instance.AvailableGameSaves.Count > 0)
            {
                SA_Singleton<GooglePlaySavedGamesManager>.instance.LoadSpanshotByName("Orbitarium");
            }
        }
        else
        {
            Debug.Log("Available Game Saves Load failed");
        }
    }

    void ActionGameSaveLoaded(GP_SpanshotLoadResult result)
    {

        Debug.Log("ActionGameSaveLoaded: " + result.message);

        if (result.isSuccess)
        {
            Debug.Log("Snapshot.Title: " + result.Snapshot.meta.Title);
            Debug.Log("Meta.LastModifiedTimestamp: " + result.Snapshot.meta.LastModifiedTimestamp);

            // The timestamp is read as milliseconds since the Unix epoch in UTC. For example,
            // 86400000 formats below as "2 Jan 1970 00:00".
            System.DateTime start = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            double timestamp = result.Snapshot.meta.LastModifiedTimestamp;
            start = start.AddMilliseconds(timestamp);

            SnapshotName = start.ToString("d MMM yyyy HH:mm");
            Debug.Log("SnapshotName:" + SnapshotName);

            // Only stores the snapshot. The Player is not replaced until RestoreState runs.
            gSnapshot = result.Snapshot;

            // The main menu is found by object name and is updated only if that panel is in the
            // scene.
            var mm = GameObject.Find("MainMenu Panel");

            if (mm)
                mm.GetComponent<MainMenu>().LastSavedGame = SnapshotName;
        }

    }

    public void RestoreState()
    {
        // Looked up before the branches, so every outcome ends by clearing LoadInProgress and
        // refreshing the ship status.
        var mm = GameObject.Find("MainMenu Panel");

        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            if (gSnapshot != null)
            {
                try
                {
                    // The Player is assigned before LoadFromSave and SaveState run. If
                    // deserialization throws, the current Player is left as it was. An exception
                    // from any of these three steps lands in the catch and shows the failure
                    // dialog.
                    Singleton<GlobalController>.Instance.Player = JsonConvert.DeserializeObject<Player>(gSnapshot.stringData);
                    Singleton<GlobalController>.Instance.LoadFromSave();
                    Singleton<GlobalController>.Instance.SaveState();

                    // message for save available 
                    Singleton<DialogController>.Instance.DialogMessage = "Game has been loaded!";
                    Singleton<DialogController>.Instance.ShowDlg();

                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);

                    // Invalid Savedgame message
                    Singleton<DialogController>.Instance.DialogMessage = "Load of saved game failed. Please contact developers.";
                    Singleton<DialogController>.Instance.ShowDlg();
                }
            }
            else
            {
                // no Savedgame Message 
                Singleton<DialogController>.Instance.DialogMessage = "You don't have saved games!";
                Singleton<DialogController>.Instance.ShowDlg();

            }
        }
        else
        {
            // not connected
            Singleton<DialogController>.Instance.DialogMessage = "You are not connected to Google Play services.";
            Singleton<DialogController>.Instance.ShowDlg();
        }

        if (mm)
        {
            mm.GetComponent<MainMenu>().LoadInProgress = false;
            mm.GetComponent<MainMenu>().UpdateShipStatus();
        }
    }

    void ActionConflict(GP_SnapshotConflict result)
    {
        Debug.Log("Conflict Detected: ");

        GP_Snapshot c_local = result.Snapshot;
        GP_Snapshot c_server = result.ConflictingSnapshot;
        // Defaults to the local copy, so equal timestamps keep it. For example, local 1000 against
        // server 2000 picks the server copy.
        GP_Snapshot winner = c_local;

        //on this simple example we will use snapshot with biggest timestamp
        if (c_local.meta.LastModifiedTimestamp < c_server.meta.LastModifiedTimestamp)
        {
            winner = c_server;
        }

        result.Resolve(winner);
    }

    IEnumerator SaveGameData()
    {
        // Waiting for the end of the frame lets ReadPixels copy the finished frame from the
        // screen.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        // A full-screen RGB24 capture passed to CreateNewSnapshot with the save. Apply uploads the
        // pixels read into the texture.
        Texture2D Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        Screenshot.Apply();

        long TotalPlayedTime = 20000;

        // This name must match the one ActionAvailableGameSavesLoaded loads, or the save is not
        // found after connecting.
        string currentSaveName = "Orbitarium";


        string description = "Orbitarium Save";

        // The result handler is attached before the snapshot is created, so the result event is
        // not missed. The handler removes itself when it runs.
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;

        // Serialized with Json.NET into the same shape that RestoreState deserializes back into a
        // Player.
        string PlayerObj = JsonConvert.SerializeObject(Singleton<GlobalController>.Instance.Player);
	
		SA_Singleton<GooglePlaySavedGamesManager>.instance.CreateNewSnapshot(currentSaveName, description, Screenshot, PlayerObj, TotalPlayedTime); 
			
        Destroy(Screenshot);

    }

    void ActionGameSaveResult(GP_SpanshotLoadResult result)
    {
        
        var mm = GameObject.Find("MainMenu Panel");

        // SaveInProgress is cleared before the outcome is checked, so the menu is released on both
        // success and failure.
        if (mm)
            mm.GetComponent<MainMenu>().SaveInProgress = false;

        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;


        if (result.isSuccess)
        {
            Debug.Log("Success ActionGameSaveResult: " + result.message);
            // Fetching the list again after success reloads the Orbitarium snapshot, which
            // refreshes gSnapshot and the menu's last-saved text.
            GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
            SA_Singleton<GooglePlaySavedGamesManager>.instance.LoadAvailableSavedGames();
   
            // res message
            Singleton<DialogController>.Instance.DialogMessage = "Game succesfully saved.";
            Singleton<DialogController>.Instance.ShowDlg();
        }
        else
        {
            // res message
            Singleton<DialogController>.Instance.DialogMessage = "An unexpected error has occurred, game not saved.";
            Singleton<DialogController>.Instance.ShowDlg();
            Debug.Log("Fail ActionGameSaveResult: " + result.message);
        }
    }
}
