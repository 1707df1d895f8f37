using UnityEngine;
using System;

/// <summary>
/// GP 리더보드 관련 종합 객채
/// 
/// </summary>
[System.Serializable]
public class ModeRankingInfo
{
    /// <summary>
    /// Pairs a mode with its leaderboard; myRankingText stays "-" until a rank is known.
    /// </summary>
    public InfinityMode mode;
    public GPLeaderBoard lboard;
    public string myRankingText = "-";

}
