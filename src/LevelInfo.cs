/*
 * Holds one level's settings (colour, limit, reward, camera, music and mission targets) and
 * exposes the instance through the static main set in Awake. The Check properties tell the
 * inspector which reward and camera fields apply to the chosen reward type. CheckMissionCount, run
 * from the inspector, tallies mission targets from the level's child objects into lMissions, which
 * GetMissionCount then reads.
 */
using UnityEngine;
using System;
using AdvancedInspector;
using WELROZO;
using System.Collections.Generic;

public class LevelInfo : MonoBehaviour {
    /// <summary>
    /// Maps each mission type to its required count.
    /// </summary>
    [System.Serializable]
    public class DictionaryMission : UDictionary<MissionType, float>
    {

    }

    [System.Serializable]
    public class MissionInfo
    {
        public MissionType missionType;
        public int missionCount = 1;
    }

    public static LevelInfo main;
    public int levelIndex;
    public Color bgColor;
    public LimitationType limitationtype;
    public int limitationCount;
    public MissionRewardType reward;
    [RangeValueAttribute(10, 1000), InspectAttribute("CheckRewardCountCondition")]
    public int rewardCount;
    [InspectAttribute("CheckRewardCharacterType")]
    public ItemID rewardCharacterID;
    [InspectAttribute("CheckRewardItemID")]
    public ItemID rewardItemID;
    public bool isTopViewMode;
    public int initalCamRotateIndex;
    public int initalCamFOV = 30;
    [SerializeField, Inspect]
    public bool useCamTracking;
    [Inspect("CheckuseCamTracking")]
    [SerializeField] 
    public List<CamTrackingData> lCamtrack = new List<CamTrackingData>();
    public bool ProtectResurrectionLevel;
    public BGMType bgmType = BGMType.RandomPuzzle;
    public DictionaryMission lMissions = new DictionaryMission();

    bool CheckuseCamTracking
    {
        get { return useCamTracking; }
    }

    /// <summary>
    /// Returns true for the reward types that use a quantity; the Inspect attribute on rewardCount
    /// names this property as its display condition.
    /// </summary>
    public bool CheckRewardCountCondition
    {
        get {
            return reward == MissionRewardType.Gold ||
                reward == MissionRewardType.Item ||
                reward == MissionRewardType.Diamond;        
        }
    }

    public bool CheckRewardCharacterType
    {
        get {
            return reward == MissionRewardType.Character;
        }
    }

    public bool CheckRewardItemID
    {
        get {
            return reward == MissionRewardType.Item;
        }
    }

    void Awake()
    {
        main = this;
    }

    /// <summary>
    /// Returns the target for a mission, or -1 when the level has no entry, so callers can tell an
    /// absent mission from a zero one.
    /// </summary>
    public float GetMissionCount(MissionType m)
    {
        float count = -1;
        if (lMissions.ContainsKey (m)) {
            count = lMissions [m];       
        }
        return count;
    }

    /// <summary>
    /// Scans every descendant of this object for pots, chests, coins, key holders, enemies and
    /// target positions, and turns what it finds into mission counts.
    /// </summary>
    [Inspect]
    public void CheckMissionCount()
    {
        List<Pot> lPT = new List<Pot>();
        List<ChestItem> lCI = new List<ChestItem>();
        List<Coin> lCo = new List<Coin>();
        List<TargetPosition> lTar = new List<TargetPosition>();
        List<MyKeyHolder> lKey = new List<MyKeyHolder>();
        List<EnemyBase> lenemy = new List<EnemyBase>();

        MyUtils.FindComponentInChildAllRecursively<Pot> (transform, ref lPT);
        MyUtils.FindComponentInChildAllRecursively<ChestItem> (transform, ref lCI);
        MyUtils.FindComponentInChildAllRecursively<Coin> (transform, ref lCo);

        MyUtils.FindComponentInChildAllRecursively<MyKeyHolder> (transform, ref lKey);   
        MyUtils.FindComponentInChildAllRecursively<EnemyBase> (transform, ref lenemy);      
        MyUtils.FindComponentInChildAllRecursively<TargetPosition> (transform, ref lTar);

        Dictionary<MissionType, int> lM = new Dictionary<MissionType, int> ();
        // Seeds a zero for every mission type so the += below never hits a missing key.
        foreach (MissionType item in Enum.GetValues(typeof(MissionType)))
        {
            lM.Add (item, 0);
        }

        // Pots and chests add coins only when their treasure type is coins, each adding its item
        // number, while loose coins add their itemCount. Two pots of 5 and three coins of 1 give
        // 13.
        foreach (Pot item in lPT) {
            if (item.tItem == TreasureItemType.Coin)
                lM [MissionType.Coin] += item._itemNum;
        }

        foreach (ChestItem item in lCI) {
            if (item.tItem == TreasureItemType.Coin)
                lM [MissionType.Coin] += item._itemNum;
        }

        foreach (Coin item in lCo) {          
            lM [MissionType.Coin] += item.itemCount;
        }

        // These counts are one per object found, and they replace the entry rather than add to it.
        lM [MissionType.TargetPosition] = lTar.Count;
        lM [MissionType.MatchKeyHolder] = lKey.Count;
        lM [MissionType.RemoveBoss] = lenemy.Count;

        // Only the missions found in the level are written; the others keep their entries.
        foreach (var item in lM)
            if (item.Value > 0)
                lMissions [item.Key] = item.Value;
    }
}
