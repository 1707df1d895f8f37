/*
 * Shows the count for one mission type while enabled. It subscribes to LevelManager events on
 * enable, and on disable it unsubscribes and clears the label. On each mission load it shows mGo
 * only if the current level lists targetMission, then writes "progress/goal" for Episode levels or
 * a single number otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class TargetMissionDisplay : MonoBehaviour
{
    [SerializeField]
    MissionType targetMission;
    [SerializeField]
    Text lbl;
    [SerializeField]
    GameObject mGo;

    bool isActive;
    private void OnDisable()
    {
        LevelManager.main.OnChangeMissionNum -= OnValueChange;
        LevelManager.main.OnLevelMissionLoaded -= OnLevelMissionLoaded;
        lbl.text = string.Empty;
    }
    void OnEnable()
    {
        LevelManager.main.OnChangeMissionNum += OnValueChange;
        LevelManager.main.OnLevelMissionLoaded += OnLevelMissionLoaded;
        // Called once directly so the label is correct even if the level loaded before this object
        // was enabled.
        OnLevelMissionLoaded();
    }

    void OnLevelMissionLoaded(Dictionary<MissionType, float> missions = null)
    {
        isActive = LevelManager.CurLevelInfo.lMissions.ContainsKey(targetMission);
        mGo.SetActive(isActive);
        // F0 rounds the float counts, e.g. 3.0 of 10.0 shows "3/10".
        if (LevelManager.main.curLevelType == LevelType.Episode)
            lbl.text = string.Format("{0:F0}/{1:F0}", LevelManager.main.GetSessionMissionNum(targetMission), LevelManager.main.GetCurLevelMission(targetMission));
        else
            lbl.text = string.Format("{0:F0}", LevelManager.main.GetCurLevelMission(targetMission));
    }
    void OnValueChange(MissionType m, float count)
    {
        // Only events for targetMission update the label; in non-Episode levels this handler shows
        // the session count, while the load handler shows the level's mission value.
        if (targetMission==m)
        {
            if (LevelManager.main.curLevelType == LevelType.Episode)
                lbl.text = string.Format("{0:F0}/{1:F0}", LevelManager.main.GetSessionMissionNum(targetMission), LevelManager.main.GetCurLevelMission(targetMission));
            else
                lbl.text = string.Format("{0:F0}", LevelManager.main.GetSessionMissionNum(targetMission));
        }
    }
}
