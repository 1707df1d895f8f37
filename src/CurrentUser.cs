using System;
using System.Collections.Generic;

/// <summary>
/// The saved profile: item counts, named values, episode scores (User.score: level index to best
/// value) and each endless mode's best score. Public fields round-trip through Newtonsoft.Json.
/// </summary>
public class CurrentUser : User
{
    public long playTime;
    public string _next_life_time = "0";
    public string _unlimited_lifes = "0";
    public DateTime? next_life_time;
    public DateTime? unlimited_lifes;
    public bool initialItemsGiven;
    public Dictionary<ItemID, int> items = new Dictionary<ItemID, int>();
    public Dictionary<string, int> values = new Dictionary<string, int>();
    public Dictionary<LevelType, int> levelScore = new Dictionary<LevelType, int>();

    public int this[ItemID id]
    {
        get { int v; return items.TryGetValue(id, out v) ? v : 0; }
        set { items[id] = value; }
    }

    public int this[string key]
    {
        get { int v; return values.TryGetValue(key, out v) ? v : 0; }
        set { values[key] = value; }
    }

    // 1 with no episode score, else the highest scored episode index + 1.
    internal override int level
    {
        get
        {
            int top = -1;
            foreach (KeyValuePair<int, int> s in score)
                if (s.Value > 0 && s.Key > top) top = s.Key;
            return top < 0 ? 1 : top + 1;
        }
    }

    public int GetEpisodeScore(int index)
    {
        int v;
        return score.TryGetValue(index, out v) ? v : 0;
    }

    // Keeps the larger value (see AchievementManager.CheckClearTime).
    public void SaveEpisodeScore(int index, int value)
    {
        if (value > GetEpisodeScore(index)) score[index] = value;
    }

    public int GetLevelScore(LevelType type)
    {
        int v;
        return levelScore.TryGetValue(type, out v) ? v : 0;
    }

    public void SaveCurLevelScore(LevelType type, int value)
    {
        levelScore[type] = value;
    }
}
