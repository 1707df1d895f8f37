/*
 * Loads level prefabs from Resources folders for each level type and keeps each prefab's Pattern
 * and LevelInfo in dictionaries keyed by a running index. A current level type, set by
 * SetlevelType, picks which dictionaries the lookup methods and LoadLevel(int) use. LoadLevel(int)
 * fills a session table with the chosen level's mission types at zero progress, and SetMissionNum
 * then updates that table during a play session and raises the change and completion callbacks.
 * LoadLevel() must run before any lookup, because lookups index the per-type dictionaries
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;
using System;
using WELROZO;

public class LevelManager : MonoBehaviour
{
    [System.Serializable]
    public class DPattern : UDictionary<int, Pattern> { }

    [System.Serializable]
    public class DLevelParttern : UDictionary<LevelType, DPattern> { }

    [System.Serializable]
    public class DLevels : UDictionary<int, LevelInfo> { }

    [System.Serializable]
    public class DLevelInfos : UDictionary<LevelType, DLevels> { }

    [System.Serializable]
    public class DLevelLocationPath : UDictionary<LevelType, FPaths> { }

    [System.Serializable]
    public class FPaths
    { 
        public string[] paths;
    }

    public static LevelManager main;
    public DLevelParttern dLpatterns;
    public DLevelInfos dLevelInfos;
    [SerializeField]
    public DLevelLocationPath levelPaths;
    [SerializeField] private LevelListViewer llViewer;

    /// <summary>
    /// Static and set only by LoadLevel(int), so it stays null until a level has been loaded;
    /// SetMissionNum and GetCurLevelMission read it.
    /// </summary>
    public static LevelInfo CurLevelInfo;
    public LevelType curLevelType;

    /// <summary>
    /// Keys are the loaded level's mission types except None, and values are the progress made this
    /// session.
    /// </summary>
    Dictionary<MissionType, float> curSessionMissions = new Dictionary<MissionType, float>();

    /// <summary>
    /// The callbacks start as empty lambdas so they can be invoked without a null check.
    /// </summary>
    public System.Action OnMissionComplete = () => { };
    public System.Action<MissionType, float > OnChangeMissionNum = (MissionType a, float b) => { };
    public System.Action<Dictionary<MissionType, float>> OnLevelMissionLoaded = (Dictionary<MissionType, float> a) => { };

    void Awake()
    {
        main = this;
    }

    [Inspect]
    public void LoadLevel()
    {
        dLevelInfos = new DLevelInfos();
        dLpatterns = new DLevelParttern();
        foreach (var loadInfo in levelPaths)
        {
            DLevels dlevels = new DLevels();
            DPattern dPattern = new DPattern();
            string[] paths = loadInfo.Value.paths;
            // Offsets keys so that the folders of one type share a single index range: with 3
            // prefabs in the first folder and 2 in the second, the keys are 0 to 2, then 3 and 4.
            int extraCount = 0;
            for (int i = 0; i < paths.Length; i++)
            {
                string path = paths[i];
                GameObject[] goList = Resources.LoadAll<GameObject>(path);

                for (int j = 0; j < goList.Length; j++)
                {
                    Pattern levelPattern = goList[j].GetComponent<Pattern>();
                    // Each loaded prefab must carry a LevelInfo, since its levelIndex is written
                    // next; a missing Pattern is stored as null.
                    LevelInfo levelInfo = goList[j].GetComponent<LevelInfo>();

                    // levelIndex keeps the position within its own folder, while the dictionary
                    // key adds extraCount.
                    levelInfo.levelIndex = j;

                    if (!dPattern.ContainsKey(levelInfo.levelIndex + extraCount))
                        dPattern.Add(levelInfo.levelIndex + extraCount, levelPattern);

                    if (!dlevels.ContainsKey(levelInfo.levelIndex + extraCount))
                        dlevels.Add(levelInfo.levelIndex + extraCount, levelInfo);
                }
                extraCount += goList.Length;
            }
            dLevelInfos.Add(loadInfo.Key, dlevels);
            dLpatterns.Add(loadInfo.Key, dPattern);
        }
    }

    public void SetlevelType(LevelType ltype)
    {
        curLevelType = ltype;
    }

    /// <summary>
    /// The current type must have an entry in levelPaths, or the dictionary indexer throws; the
    /// same holds for every lookup below.
    /// </summary>
    public bool IsContainLevel(int levelIndex)
    {
        return dLevelInfos[curLevelType].ContainsKey(levelIndex);
    }

    public int CurLevelTypeLevelCount()
    {
        return LevelCount(curLevelType);
    }

    public int EpisodeLevelCount()
    {
        return LevelCount(LevelType.Episode);
    }

    public int LevelCount(LevelType ltype)
    {
        return dLevelInfos[ltype].Count;
    }

    public Pattern GetEpisodePattern(int levelIndex)
    {
        return GetPattern(LevelType.Episode, levelIndex);
    }

    public Pattern GetCurLevelTypePattern(int levelIndex)
    {
        return GetPattern(curLevelType, levelIndex);
    }

    /// <summary>
    /// Returns null rather than throwing when the index is not loaded for the type.
    /// </summary>
    Pattern GetPattern(LevelType lType, int levelIndex)
    {
        if (dLpatterns[lType].ContainsKey(levelIndex))
        {
            return dLpatterns[lType][levelIndex];
        }
        else
        {
            return null;
        }
    }

    public LevelInfo GetEpisodeLevelInfo(int levelIndex)
    {
        return GetLevelInfo(LevelType.Episode, levelIndex);
    }

    public LevelInfo GetLevelInfo(LevelType ltype, int levelIndex)
    {
        if (dLevelInfos[ltype].ContainsKey(levelIndex))
        {
            return dLevelInfos[ltype][levelIndex];
        }
        else
        {
            return null;
        }
    }

    public void LoadLevel(int levelIndex)
    {
        // An unknown index returns without touching CurLevelInfo or the session table, so the
        // previous level's state remains.
        if (!dLevelInfos[curLevelType].ContainsKey(levelIndex))
            return;

        CurLevelInfo = dLevelInfos[curLevelType][levelIndex];
        curSessionMissions.Clear();
        foreach (var mission in CurLevelInfo.lMissions)
        {
            if (mission.Key == MissionType.None)
                continue;

            curSessionMissions.Add(mission.Key, 0);
        }
        OnLevelMissionLoaded(curSessionMissions);
    }

    /// <summary>
    /// Calls are ignored outside a play session and for mission types the current level does not
    /// have.
    /// </summary>
    public void SetMissionNum(MissionType mtype, float count)
    {
        if (!SessionManager.main.isPlaySession)
            return;

        if (!curSessionMissions.ContainsKey(mtype))
            return;

        switch (mtype)
        {
            case MissionType.TargetPosition:
            case MissionType.Coin:
            case MissionType.Diamond:
            case MissionType.RemoveBoss:
                curSessionMissions[mtype] += count;
                break;
            case MissionType.MatchKeyHolder:
                curSessionMissions[mtype] = count;
                break;
            // Other mission types leave their value unchanged, but the change callback below still
            // fires.
            default:
                break;
        }

        OnChangeMissionNum(mtype, curSessionMissions[mtype]);
       
        // Completion is checked only for Episode levels and fires again on each later call while
        // all targets stay met; for example, a Coin target of 5 with progress 5 counts as met,
        // because only a target greater than progress blocks it.
        if(curLevelType == LevelType.Episode)
        {
            bool bIsComplete = true;
            foreach(var csMission in curSessionMissions)
            {
                if (csMission.Key == MissionType.None)
                    continue;

                if(CurLevelInfo.lMissions[csMission.Key] > csMission.Value)
                {
                    bIsComplete = false;
                    break;
                }
            }

            if(bIsComplete)
                OnMissionComplete();
        }
    }

    public float GetSessionMissionNum(MissionType m)
    {
        if (!curSessionMissions.ContainsKey(m))
            return 0;

        return curSessionMissions[m];
    }

    public int GetCurLevelScore()
    {
        int total = 0;
        foreach(var m in curSessionMissions)
        {
            // Each value is truncated before summing: Coin 3.7 and Diamond 2 give 3 + 2 = 5, and a
            // score of 50.
            total += (int)m.Value;
        }
        return total * 10;
    }

    public Dictionary<MissionType, float> GetMissionCount()
    {
        // Returns the live session table, so changes made by callers alter the session state.
        return curSessionMissions;
    }

    public float GetCurLevelMission(MissionType m)
    {
        // Returns 0 for a mission the level lacks; CurLevelInfo must already be set.
        if (!CurLevelInfo.lMissions.ContainsKey(m))
            return 0;

        return CurLevelInfo.lMissions[m];
    }
}
