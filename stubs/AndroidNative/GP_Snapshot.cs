// Plain stand-in for Stan's Assets' saved-game snapshot types (GP_Snapshot, GP_SnapshotMeta, GP_SnapshotConflict): no network.

public class GP_SnapshotMeta
{
    public string Title;

    /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
    public long LastModifiedTimestamp;
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta;

    public GP_Snapshot(GP_SnapshotMeta meta, string stringData)
    {
        this.meta = meta;
        this.stringData = stringData;
    }

    public string stringData { get; private set; }
}

/// <summary>Two versions of one saved game; the stand-in service never reports one, but Resolve works.</summary>
public class GP_SnapshotConflict
{
    public GP_Snapshot Snapshot { get; }

    public GP_Snapshot ConflictingSnapshot { get; }

    /// <summary>Keeps the chosen version as the saved game and answers ActionGameSaveLoaded with it.</summary>
    public void Resolve(GP_Snapshot snapshot)
    {
        GooglePlaySavedGamesManager.instance.Keep(snapshot);
    }
}
