// Plain stand-in for Stan's Assets' GooglePlaySavedGamesManager (Play Games saved games): no network.
// Each snapshot is kept in PlayerPrefs under "PlayGames.Snapshot.<name>" (JSON: title, description,
// data, time); "PlayGames.Snapshots" lists the names. Every request answers on a later frame.
// ActionNewGameSaveRequest and ActionConflict are never raised here (no server-side save requests or conflicts).
#pragma warning disable CS0414
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Writes each snapshot to PlayerPrefs at once and reads it back on request, passing results to the
/// static events through Engine.Later, while Engine.OnReset drops every subscriber. The cover image
/// argument is not stored. ToSnapshot passes on only the title, timestamp and data, so a loaded
/// snapshot carries neither its description nor its played time, though both stay in PlayerPrefs
/// and Keep reuses them.
/// </summary>
public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
    private const string KeyPrefix = "PlayGames.Snapshot.";
    private const string IndexKey = "PlayGames.Snapshots";

    public static event Action ActionNewGameSaveRequest;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_SnapshotConflict> ActionConflict;
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;

    static GooglePlaySavedGamesManager()
    {
        Engine.OnReset += () =>
        {
            ActionNewGameSaveRequest = null;
            ActionGameSaveResult = null;
            ActionGameSaveLoaded = null;
            ActionConflict = null;
            ActionAvailableGameSavesLoaded = null;
        };
    }

    public List<GP_SnapshotMeta> AvailableGameSaves { get; } = new List<GP_SnapshotMeta>();

    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string spanshotData, long PlayedTime)
    {
        var stored = new StoredSnapshot
        {
            Title = name,
            Description = description,
            Data = spanshotData,
            PlayedTime = PlayedTime,
            LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
        };
        Store(stored);
        GP_Snapshot snapshot = stored.ToSnapshot();
        Engine.Later(() => ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult(true, "Snapshot " + name + " saved", snapshot)));
    }

    public void LoadAvailableSavedGames()
    {
        var found = new List<GP_SnapshotMeta>();
        foreach (string name in StoredNames())
        {
            StoredSnapshot stored = Read(name);
            if (stored != null)
            {
                found.Add(stored.ToSnapshot().meta);
            }
        }
        Engine.Later(() =>
        {
            AvailableGameSaves.Clear();
            AvailableGameSaves.AddRange(found);
            ActionAvailableGameSavesLoaded?.Invoke(new GooglePlayResult(true, AvailableGameSaves.Count + " saved games"));
        });
    }

    public void LoadSpanshotByName(string name)
    {
        StoredSnapshot stored = Read(name);
        Engine.Later(() =>
        {
            if (stored == null)
            {
                ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult(false, "Snapshot " + name + " not found", null));
            }
            else
            {
                ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult(true, "Snapshot " + name + " loaded", stored.ToSnapshot()));
            }
        });
    }

    // Used by GP_SnapshotConflict.Resolve: the chosen version becomes the saved one.
    internal void Keep(GP_Snapshot snapshot)
    {
        StoredSnapshot old = Read(snapshot.meta.Title);
        var stored = new StoredSnapshot
        {
            Title = snapshot.meta.Title,
            Description = old != null ? old.Description : "",
            Data = snapshot.stringData,
            PlayedTime = old != null ? old.PlayedTime : 0,
            LastModifiedTimestamp = snapshot.meta.LastModifiedTimestamp,
        };
        Store(stored);
        GP_Snapshot kept = stored.ToSnapshot();
        Engine.Later(() => ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult(true, "Conflict resolved", kept)));
    }

    private static void Store(StoredSnapshot stored)
    {
        List<string> names = StoredNames();
        if (!names.Contains(stored.Title))
        {
            names.Add(stored.Title);
            PlayerPrefs.SetString(IndexKey, JsonConvert.SerializeObject(names));
        }
        PlayerPrefs.SetString(KeyPrefix + stored.Title, JsonConvert.SerializeObject(stored));
        PlayerPrefs.Save();
    }

    private static List<string> StoredNames()
    {
        if (!PlayerPrefs.HasKey(IndexKey))
        {
            return new List<string>();
        }
        return JsonConvert.DeserializeObject<List<string>>(PlayerPrefs.GetString(IndexKey)) ?? new List<string>();
    }

    private static StoredSnapshot Read(string name)
    {
        if (!PlayerPrefs.HasKey(KeyPrefix + name))
        {
            return null;
        }
        return JsonConvert.DeserializeObject<StoredSnapshot>(PlayerPrefs.GetString(KeyPrefix + name));
    }

    // What one saved game keeps in PlayerPrefs.
    private class StoredSnapshot
    {
        public string Title;
        public string Description;
        public string Data;
        public long PlayedTime;
        public long LastModifiedTimestamp;

        public GP_Snapshot ToSnapshot()
        {
            return new GP_Snapshot(new GP_SnapshotMeta { Title = Title, LastModifiedTimestamp = LastModifiedTimestamp }, Data);
        }
    }
}
