// Stand-in for Android Native's Google Play saved games (GooglePlaySavedGamesManager, GP_Snapshot,
// GP_SnapshotMeta, GP_SpanshotLoadResult, GP_SnapshotConflict): snapshots (title, description, data,
// modified time) are kept in memory while signed in; the saved-games UI waits for the host (AnswerUI).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SA.Common.Pattern;
using UnityEngine;

public class GP_SnapshotMeta
{
    public string Title;
    public string Description;
    public long LastModifiedTimestamp;
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta = new GP_SnapshotMeta();
    public byte[] bytes;

    public string stringData { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_Snapshot Snapshot { get; private set; }

    public GP_SpanshotLoadResult(bool succeeded, string message, GP_Snapshot snapshot) : base(succeeded, message)
    {
        Snapshot = snapshot;
    }
}

public class GP_SnapshotConflict
{
    public GP_Snapshot Snapshot { get; private set; }
    public GP_Snapshot ConflictingSnapshot { get; private set; }

    public GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflicting)
    {
        Snapshot = snapshot;
        ConflictingSnapshot = conflicting;
    }

    public void Resolve(GP_Snapshot winner)
    {
        GooglePlaySavedGamesManager.Instance.Resolve(winner);
    }
}

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    public static Action ActionNewGameSaveRequest = delegate { };
    public static Action<GP_SpanshotLoadResult> ActionGameSaveLoaded = delegate { };
    public static Action<GP_SpanshotLoadResult> ActionGameSaveResult = delegate { };
    /// <summary>
    /// Nothing in this stub raises ActionConflict: saving under an existing title overwrites the
    /// snapshot instead of producing a conflict.
    /// </summary>
    public static Action<GP_SnapshotConflict> ActionConflict = delegate { };
    public static Action<GooglePlayResult> ActionAvailableGameSavesLoaded = delegate { };

    public List<GP_SnapshotMeta> AvailableGameSaves = new List<GP_SnapshotMeta>();
    public readonly Dictionary<string, GP_Snapshot> Snapshots = new Dictionary<string, GP_Snapshot>();
    public bool IsUIOpen { get; private set; }
    bool uiAllowAdd;

    /// <summary>
    /// The image and playedTime are not stored, and the snapshot is keyed by title alone, so a
    /// later save with the same title replaces it.
    /// </summary>
    public void CreateNewSnapshot(string title, string description, Texture2D image, string data, long playedTime)
    {
        GP_Snapshot s = null;
        if (GooglePlayConnection.CheckState())
        {
            s = new GP_Snapshot { bytes = Encoding.UTF8.GetBytes(data ?? string.Empty) };
            s.meta.Title = title;
            s.meta.Description = description;
            s.meta.LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            Snapshots[title] = s;
        }
        Later(() => ActionGameSaveResult(new GP_SpanshotLoadResult(s != null, s != null ? "Saved" : "Not connected", s)));
    }

    public void LoadAvailableSavedGames()
    {
        bool ok = GooglePlayConnection.CheckState();
        if (ok)
            AvailableGameSaves = Snapshots.Values.OrderByDescending(s => s.meta.LastModifiedTimestamp).Select(s => s.meta).ToList();
        Later(() => ActionAvailableGameSavesLoaded(new GooglePlayResult(ok, ok ? "Loaded" : "Not connected")));
    }

    public void LoadSpanshotByName(string name)
    {
        GP_Snapshot s = null;
        bool ok = GooglePlayConnection.CheckState() && name != null && Snapshots.TryGetValue(name, out s);
        Later(() => ActionGameSaveLoaded(new GP_SpanshotLoadResult(ok, ok ? "Loaded" : "Not found", ok ? s : null)));
    }

    /// <summary>
    /// No UI is shown, and maxNumberOfSavedGamesToShow and allowDelete are ignored. The UI stays
    /// open until the host calls AnswerUI.
    /// </summary>
    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
    {
        IsUIOpen = true;
        uiAllowAdd = allowAddButton;
    }

    // Host: the player's choice in the saved-games UI: null presses "new save", a title loads that save.
    public void AnswerUI(string title)
    {
        if (!IsUIOpen)
            return;
        IsUIOpen = false;
        if (title != null)
            LoadSpanshotByName(title);
        else if (uiAllowAdd)
            ActionNewGameSaveRequest();
    }

    internal void Resolve(GP_Snapshot winner)
    {
        Snapshots[winner.meta.Title] = winner;
        Later(() => ActionGameSaveLoaded(new GP_SpanshotLoadResult(true, "Resolved", winner)));
    }

    void OnDestroy()
    {
        ActionNewGameSaveRequest = delegate { };
        ActionGameSaveLoaded = delegate { };
        ActionGameSaveResult = delegate { };
        ActionConflict = delegate { };
        ActionAvailableGameSavesLoaded = delegate { };
    }
}
