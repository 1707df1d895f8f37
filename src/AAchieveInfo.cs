/*
 * Tracks one achievement's progress, completion and reward claim, and stores them as three
 * integers in the current user's profile under keys built from saveKey. Inital must run before any
 * other member, because it builds those keys and loads aData. Progress arrives through
 * SetCurAchieveNumber, which clamps it to targetNum, marks completion, saves, and may unlock the
 * matching Google Play achievement. SetRewardComplete then pays out through AchievementManager and
 * refreshes the UI of the next entry in the group.
 */
using UnityEngine;
using DG.Tweening;
using SA.Common.Pattern;
/// <summary>
/// 一定要實作的info
/// </summary>
public abstract class AAchieveInfo : AchieveInfo
{
    public string saveKey;

    public string achievemtName;//google
    public bool isRegistorGoogle;


    public int targetNum;
    public int rewardNum;
    public AchieveUIItem aUIItem;
    public string lKeyDescription;
    public string lKeyTitle;

    string sTag;
    AchieveData aData;
    int groupIndex;
    /// <summary>
    /// aGroup and groupIndex place this entry in its ordered chain; after a reward, the next
    /// entry's UI is refreshed, or this entry's own UI if it is the last one.
    /// </summary>
    AchieveInfo[] aGroup;

    string key_aComplete;
    string key_reward;
    string key_achieveNum;

    protected AAchieveInfo()
    { }

    public int GetGroupIndex()
    {
        return groupIndex;
    }
    public void Inital(AchieveInfo[] aGroup, int groupIndex)
    {
        this.aGroup = aGroup;
        this.groupIndex = groupIndex;

        // Each key is saveKey plus a suffix, so every achievement needs a distinct saveKey; e.g.
        // "kill10" gives "kill10complete", "kill10reward" and "kill10num".
        key_aComplete = saveKey + "complete";
        key_reward = saveKey + "reward";
        key_achieveNum = saveKey + "num";

        aData = new AchieveData()
        {
            isAchieveComplete = ProfileAssistant.main.currentUser[key_aComplete] != 0 ? true : false,
            isRewardComplete = ProfileAssistant.main.currentUser[key_reward] != 0 ? true : false,
            curAchieveNum = ProfileAssistant.main.currentUser[key_achieveNum],
        };
    }
    /// <summary>
    /// Writes all three values and saves the whole profile to the device on every call.
    /// </summary>
    void SaveData()
    {
        ProfileAssistant.main.currentUser[key_aComplete] = aData.isAchieveComplete ? 1 : 0;
        ProfileAssistant.main.currentUser[key_reward] = aData.isRewardComplete ? 1 : 0;
        ProfileAssistant.main.currentUser[key_achieveNum] = aData.curAchieveNum;
        ProfileAssistant.main.SaveOnDevice();
    }
    public bool GetAchieveComplete()
    {
        return aData.isAchieveComplete;
    }
    public void SetAchieveComplete()
    {
        aData.isAchieveComplete = true;
        // Forces the stored count to targetNum so the full target shows as reached.
        aData.curAchieveNum = targetNum;
        SaveData();
    }
    public bool GetRewardComplete()
    {
        return aData.isRewardComplete;
    }
    public void SetRewardComplete()
    {
        // A reward can only be claimed once the achievement is complete.
        if (!aData.isAchieveComplete)
            return;
        // The flag is set and saved only when Reward returns true.
        if (AchievementManager.main.Reward(rewardNum, aUIItem.rewardBtn.transform))
        {
            aData.isRewardComplete = true;
            SaveData();

            // 重新整理成就面板
            if (groupIndex < aGroup.Length - 1)
            {
                aGroup[groupIndex + 1].SetAchieveInfoUI();
            }
            else
            {
                SetAchieveInfoUI();
            }
        }
    }
    //SetCurAchieveNumber(int ca) 由檢查系統直接設置
    public bool SetCurAchieveNumber(int ca)
    {
        // Once the achievement is complete, later progress is ignored and the call reports
        // success.
        if (aData.isAchieveComplete)
            return true;
        aData.curAchieveNum = ca;
        // e.g. targetNum 10 and ca 12: the count is stored as 10 and SetAchieveComplete saves,
        // then SaveData below runs again.
        if (aData.curAchieveNum >= targetNum)
        {
            aData.curAchieveNum = targetNum;
            // 達成目標
            SetAchieveComplete();
        }
        SaveData();
        // The unlock request is made on every call that gets past the completion check above,
        // whether or not ca reaches targetNum.
        if (isRegistorGoogle && GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            Singleton<GooglePlayManager>.Instance.UnlockAchievement(achievemtName);
        }
        // The result compares the raw ca, not the clamped stored value.
        if (ca >= targetNum)
        {   //正確解鎖的話回傳 true
            return true;
        }
        else
        {   //不滿足解鎖條件的話回傳 false
            return false;
        }
    }
    public int GetCurAchieveNumber()
    {
        return aData.curAchieveNum;
    }
    public int GetAchieveTargetNumber()
    {
        return targetNum;
    }
    public void SetAchieveInfoUI()
    {
        aUIItem.SetInfo(this);
    }
    public string GetAchieveName()
    {
        return achievemtName;
    }
    public AchieveData GetAchieveData()
    {
        return aData;
    }
    public void SetAchieveData(AchieveData aData)
    {
        // Replaces the whole record and persists it at once.
        this.aData = aData;
        SaveData();
    }
    public string GetTitle() { return LocalizationAssistant.main[lKeyTitle]; }
    public string GetContent() { return LocalizationAssistant.main[lKeyDescription]; }
    
}
