// Stand-in for Android Native's Google Play leaderboards and player (GooglePlayManager, GPLeaderBoard,
// GPScore, GooglePlayerTemplate, GP_LeaderboardResult): scores are kept in memory per leaderboard id
// and ranked by score; showing a leaderboard is recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;

public enum GPBoardTimeSpan { ALL_TIME, WEEK, TODAY }

public enum GPCollectionType { COLLECTION_PUBLIC, COLLECTION_SOCIAL }

public class GPScore
{
    public int Rank { get; private set; }
    public long LongScore { get; private set; }
    public string PlayerId { get; private set; }

    public GPScore(int rank, long score, string playerId)
    {
        Rank = rank;
        LongScore = score;
        PlayerId = playerId;
    }
}

public class GPLeaderBoard
{
    public string Id { get; private set; }
    readonly List<(string player, long score, DateTime time)> submitted = new List<(string, long, DateTime)>();

    public GPLeaderBoard(string id)
    {
        Id = id;
    }

    internal void Submit(string playerId, long score)
    {
        submitted.Add((playerId, score, DateTime.Now));
    }

    // Each player's best score in the time span, highest first. The local stand-in has no friends
    // list, so both collections hold the same players.
    List<GPScore> Ranking(GPBoardTimeSpan span)
    {
        // WEEK is a rolling seven days from now and TODAY starts at local midnight, not at the
        // service's fixed daily and weekly reset times.
        DateTime from = span == GPBoardTimeSpan.TODAY ? DateTime.Today : span == GPBoardTimeSpan.WEEK ? DateTime.Now.AddDays(-7) : DateTime.MinValue;
        return submitted.Where(s => s.time >= from).GroupBy(s => s.player)
            .Select(g => (player: g.Key, score: g.Max(s => s.score))).OrderByDescending(b => b.score)
            .Select((b, i) => new GPScore(i + 1, b.score, b.player)).ToList();
    }

    public GPScore GetScore(int rank, GPBoardTimeSpan span, GPCollectionType collection)
    {
        List<GPScore> ranking = Ranking(span);
        return rank >= 1 && rank <= ranking.Count ? ranking[rank - 1] : null;
    }

    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection)
    {
        GooglePlayerTemplate p = GooglePlayManager.Instance.player;
        return p == null ? null : Ranking(span).Find(s => s.PlayerId == p.playerId);
    }
}

public class GooglePlayerTemplate
{
    public string playerId;
    public string name;
    public Texture2D icon;
    public event Action<Texture2D> SmallPhotoLoaded;

    public bool hasIconImage { get { return icon != null; } }

    public void LoadIcon()
    {
        if (icon != null && SmallPhotoLoaded != null)
            SmallPhotoLoaded(icon);
    }
}

public class GP_LeaderboardResult : GooglePlayResult
{
    public GPLeaderBoard Leaderboard { get; private set; }

    public GP_LeaderboardResult(GPLeaderBoard board, bool succeeded, string message) : base(succeeded, message)
    {
        Leaderboard = board;
    }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public static Action<GP_LeaderboardResult> ActionScoreSubmited = delegate { };
    public static Action<GooglePlayResult> ActionScoresListLoaded = delegate { };

    public GooglePlayerTemplate player { get; private set; }
    public readonly List<string> ShownLeaderBoards = new List<string>();

    readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();
    readonly Dictionary<string, GooglePlayerTemplate> players = new Dictionary<string, GooglePlayerTemplate>();

    internal void SignIn(bool signedIn)
    {
        if (signedIn && !players.ContainsKey("local_player"))
            players["local_player"] = new GooglePlayerTemplate { playerId = "local_player", name = "Local Player", icon = new Texture2D(64, 64, TextureFormat.RGB24, false) };
        player = signedIn ? players["local_player"] : null;
    }

    GPLeaderBoard Board(string id)
    {
        GPLeaderBoard b;
        if (!boards.TryGetValue(id, out b))
            boards[id] = b = new GPLeaderBoard(id);
        return b;
    }

    /// <summary>
    /// The tag is ignored, and the score is kept only in memory. While signed out, the board is
    /// still created but nothing is stored, and the callback reports failure.
    /// </summary>
    public void SubmitScoreById(string id, long score, string tag)
    {
        GPLeaderBoard b = Board(id);
        bool ok = player != null;
        if (ok)
            b.Submit(player.playerId, score);
        Later(() => ActionScoreSubmited(new GP_LeaderboardResult(b, ok, ok ? "Score submitted" : "Not connected")));
    }

    /// <summary>
    /// No scores are fetched: span, collection and maxResults are ignored, and the ranking is only
    /// worked out later, when GetScore or GetCurrentPlayerScore is called.
    /// </summary>
    public void LoadPlayerCenteredScores(string id, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
    {
        bool ok = player != null;
        if (ok)
            Board(id);
        Later(() => ActionScoresListLoaded(new GooglePlayResult(ok, ok ? "Scores loaded" : "Not connected")));
    }

    // The local board keeps every score, so the top scores load as the player-centred ones do.
    public void LoadTopScores(string id, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
    {
        LoadPlayerCenteredScores(id, span, collection, maxResults);
    }

    public GPLeaderBoard GetLeaderBoard(string id)
    {
        GPLeaderBoard b;
        return boards.TryGetValue(id, out b) ? b : null;
    }

    public GooglePlayerTemplate GetPlayerById(string id)
    {
        GooglePlayerTemplate p;
        return id != null && players.TryGetValue(id, out p) ? p : null;
    }

    public void ShowLeaderBoardById(string id)
    {
        // No leaderboard UI opens. The id is only appended, so showing the same board twice lists
        // it twice.
        ShownLeaderBoards.Add(id);
    }

    /// <summary>
    /// The empty body means no achievement is recorded or reported, unlike the plugin, which sends
    /// the unlock to Google Play.
    /// </summary>
    public void UnlockAchievement(string achievementName) { }

    void OnDestroy()
    {
        ActionScoreSubmited = delegate { };
        ActionScoresListLoaded = delegate { };
    }
}
