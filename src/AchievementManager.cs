/*
 * Tracks eleven achievement series, each an array of tiers, and keeps each series' on-screen tier
 * and a pending-reward marker up to date. Start initialises every series and subscribes to page,
 * item-count and language events. Gameplay code calls the Check methods, which feed a running or
 * absolute count into SetAchivement; that updates every tier, may record one tier as awaiting its
 * reward, and re-selects the displayed tier. Reward animates a diamond item into the diamond slot,
 * then credits and saves the diamonds; isRewardProcess blocks a second reward until the first
 * finishes.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance wins.
    /// </summary>
    public static AchievementManager main;
    /// <summary>
    /// Compared against sessionTime and stored episode scores in CheckClearTime.
    /// </summary>
    public readonly int ClearTime = 60;
    public readonly int FirstTimeClearMove = 100;
    public DefaultAchievement[] clearLevels;
    public DefaultAchievement[] resurrection;
    public DefaultAchievement[] rCleartime;
    public DefaultAchievement[] rMove;
    public DefaultAchievement[] collectGold;
    public DefaultAchievement[] collectCharacter;
    public DefaultAchievement[] killenemy;
    public DefaultAchievement[] AModeCumulative_score;
    public DefaultAchievement[] BModeCumulative_score;
    public DefaultAchievement[] CModeCumulative_score;
    public DefaultAchievement[] DModeCumulative_score;
    public AchieveUIItem[] aUIItems;
    /// <summary>
    /// One tier that is complete but unrewarded. SetAchivement only fills it while it is null, but
    /// SetInfoUI can replace it.
    /// </summary>
    AAchieveInfo waitRewardAchieve;
    public GameObject waitRewardedFlag;
    public bool isRewardProcess = false;

    [System.Serializable]
    public class DefaultAchievement : AAchieveInfo
    {
    }
    /// <summary>
    /// Sets main in Awake so that other objects' Start methods can already reach it.
    /// </summary>
    private void Awake()
    {
        main = this;
    }
    void Start()
    {
        // Runs before the subscriptions, so no event reaches a series that has not been
        // initialised yet.
        Inital();
        UIAssistant.onShowPage += OnShowPage;
        ItemCounter.refresh += CheckCollectGold;
        LocalizationAssistant.OnChangeLanguage += OnLocalization;
    }
    /// <summary>
    /// Removes the handlers from the static events so that a destroyed instance is no longer
    /// called.
    /// </summary>
    void OnDestroy()
    {
        UIAssistant.onShowPage -= OnShowPage;
        ItemCounter.refresh -= CheckCollectGold;
        LocalizationAssistant.OnChangeLanguage -= OnLocalization;
    }
    void OnShowPage(string p)
    {
        if (p != "Achievement") return;
        if (waitRewardAchieve != null)
        {
            
            // Scrolls to the pending tier, then clears the marker and hides the flag, so this
            // happens once per pending reward.
            waitRewardAchieve.aUIItem.CenterItem();
            waitRewardAchieve = null;
            waitRewardedFlag.SetActive(false);
        }
    }
    void OnLocalization(SystemLanguage sl)
    {
        for (int i = 0; i < aUIItems.Length; i++)
        {
            aUIItems[i].Refresh();
        }
    }
    /// <summary>
    /// Walks the tiers in order and shows the first one that is either incomplete or complete but
    /// unrewarded. Example: [complete and rewarded, complete and unrewarded, incomplete] shows
    /// index 1 and marks it pending. If every tier is complete and rewarded, the last tier is
    /// shown. An empty array fails at Length - 1.
    /// </summary>
    void SetInital(AAchieveInfo[] aInfogroup)
    {
        bool searching = true;
        for (int i = 0; i < aInfogroup.Length; i++)
        {
            // Every tier is initialised, including those after the search has stopped.
            aInfogroup[i].Inital(aInfogroup, i);

            if (searching)
            {
                if (!aInfogroup[i].GetAchieveComplete())
                {
                    aInfogroup[i].SetAchieveInfoUI();
                    searching = false;
                }
                else
                {
                    if (!aInfogroup[i].GetRewardComplete())
                    {
                        aInfogroup[i].SetAchieveInfoUI();
                        searching = false;
                        waitRewardAchieve = aInfogroup[i];
                    }
                }
            }
        }
        if (searching)
        {
            aInfogroup[aInfogroup.Length - 1].SetAchieveInfoUI();
            searching = false;
        }
    }
    public void Inital()
    {
        SetInital(clearLevels);
        SetInital(resurrection);
        SetInital(rCleartime);
        SetInital(rMove);
        SetInital(collectGold);
        SetInital(collectCharacter);
        SetInital(killenemy);
        SetInital(AModeCumulative_score);
        SetInital(BModeCumulative_score);
        SetInital(CModeCumulative_score);
        SetInital(DModeCumulative_score);
        // The flag is visible if any of the eleven series left a pending tier.
        waitRewardedFlag.SetActive(waitRewardAchieve != null);
    }
    /// <summary>
    /// Passes the same count to every tier. A tier whose SetCurAchieveNumber returns true and whose
    /// reward is not yet complete becomes pending, but only if nothing is pending already.
    /// </summary>
    void SetAchivement(AAchieveInfo[] ainfo, int curCount)
    {
        for (int i = 0; i < ainfo.Length; i++)
        {
            if (ainfo[i].SetCurAchieveNumber(curCount))
            {
                if (waitRewardAchieve == null)
                {
                    if (!ainfo[i].GetRewardComplete())
                    {
                        waitRewardAchieve = ainfo[i];
                    }
                }
            }
        }
        SetInfoUI(ainfo);
        waitRewardedFlag.SetActive(waitRewardAchieve != null);
    }

    public void CheckClearLevel(int bestTileIndex)
    {
        SetAchivement(clearLevels, bestTileIndex);
    }
    public void CheckClearTime(int level, float sessionTime)
    {
        if (!(sessionTime <= ClearTime)) return;
        // Counts only when the level's stored score is zero or above ClearTime. Example: 75
        // qualifies, 45 does not.
        if (ProfileAssistant.main.currentUser.GetEpisodeScore(level) == 0 ||
            ProfileAssistant.main.currentUser.GetEpisodeScore(level) != 0 && ProfileAssistant.main.currentUser.GetEpisodeScore(level) > ClearTime)
        {
            
            if (sessionTime > ClearTime) return;
            if (rCleartime[rCleartime.Length - 1].GetAchieveComplete()) return;
            // The last tier's count serves as the series' running total. Example: 4 becomes 5, and
            // every tier receives 5.
            int curCount = rCleartime[rCleartime.Length - 1].GetCurAchieveNumber();
            SetAchivement(rCleartime, curCount + 1);
        }
    }
    public void CheckUseResurrectionCount()
    {
        if (resurrection[(resurrection.Length - 1)].GetAchieveComplete()) return;
        int curCount = resurrection[(resurrection.Length - 1)].GetCurAchieveNumber();
        SetAchivement(resurrection, curCount + 1);
    }
    public void CheckClearMoveCount(int move)
    {
        // Only clears with 100 moves or fewer count.
        if (move > FirstTimeClearMove) return;
        if (rMove[rMove.Length - 1].GetAchieveComplete()) return;
        int curCount = rMove[rMove.Length - 1].GetCurAchieveNumber();
        SetAchivement(rMove, curCount + 1);
    }
    public void CheckCollectGold()
    {
        if (collectGold[collectGold.Length - 1].GetAchieveComplete()) return;
        // Uses the absolute gold amount rather than an increment. This runs on every
        // ItemCounter.refresh.
        SetAchivement(collectGold, ProfileAssistant.main.currentUser[ItemID.gold]);
    }
    public void CheckCharacterCollect()
    {
        if (collectCharacter[(collectCharacter.Length - 1)].GetAchieveComplete()) return;
        int curCount = collectCharacter[(collectCharacter.Length - 1)].GetCurAchieveNumber();
        SetAchivement(collectCharacter, curCount + 1);
    }
    public void CheckKillEnemy()
    {
        if (killenemy[(killenemy.Length - 1)].GetAchieveComplete()) return;
        int curCount = killenemy[(killenemy.Length - 1)].GetCurAchieveNumber();
        SetAchivement(killenemy, curCount + 1);
    }
    public void CheckCumulativeScore(LevelType ltyp, int score)
    {
        // Episode levels are ignored, and any type not listed keeps the A series.
        DefaultAchievement[] series = AModeCumulative_score;
        switch (ltyp)
        {
            case LevelType.Episode : return;
            case LevelType.A: series = AModeCumulative_score; break;
            case LevelType.B: series = BModeCumulative_score; break;
            case LevelType.C: series = CModeCumulative_score; break;
            case LevelType.D: series = DModeCumulative_score; break;
        }
        if (series[(series.Length - 1)].GetAchieveComplete()) return;
        int curCount = series[(series.Length - 1)].GetCurAchieveNumber();
        // Adds the score to the running total. Example: 1200 + 300 gives 1500 for every tier.
        SetAchivement(series, curCount + score);
    }

    [SerializeField] Transform rewardItemPrefab;
    [SerializeField] Transform diamondSlot;
    int rewardDiamondNum = 0;

    /// <summary>
    /// Returns false and does nothing while a reward is still animating; otherwise it starts the
    /// coroutine and returns true.
    /// </summary>
    public bool Reward(int diamondNum, Transform uiItem)
    {
        if (isRewardProcess) return false;
        isRewardProcess = true;
        StartCoroutine(IReward(diamondNum, uiItem));
        return true;
    }
    IEnumerator IReward(int diamondNum, Transform uiItem)
    {
        // Page changes stay blocked until the diamonds have been credited at the end.
        UIAssistant.ProtectChangePage = true;
        Transform rewardItem = Instantiate(rewardItemPrefab);
        rewardItem.SetParent(MyUIItemPoolManager.main.mTrans);
        rewardItem.position = uiItem.position;
        rewardItem.localScale = Vector3.one;
        rewardItem.rotation = Quaternion.identity;

        rewardDiamondNum = diamondNum;
        AchievementRewardItem ai = rewardItem.GetComponent<AchievementRewardItem>();
        ai.SetInfo(diamondNum.ToString(), MyGameAssistant.main.GetItemSprite("Diamond"));
         bool isWait = true;
        // A two-second tween; its completion callback ends the loop below, which waits one frame
        // per pass.
        rewardItem.DOMove(diamondSlot.position, 2f).OnComplete(()=> {
            isWait = false;
        });
        while (isWait)
        {
            yield return 0;
        }
        Destroy(rewardItem.gameObject);


        // The diamonds are credited, saved and shown only after the animation is over.
        isRewardProcess = false;
        ProfileAssistant.main.currentUser[ItemID.diamond] += rewardDiamondNum;
        ProfileAssistant.main.SaveOnDevice();
        ItemCounter.RefreshAll();
        UIAssistant.ProtectChangePage = false;
    }
    /// <summary>
    /// Performs the same tier search as SetInital but does not call Inital, and it can overwrite
    /// waitRewardAchieve with the first pending tier it finds.
    /// </summary>
    void SetInfoUI(AAchieveInfo[] aInfogroup)
    {
        bool searching = true;
        for (int i = 0; i < aInfogroup.Length; i++)
        {
            if (searching)
            {
                if (!aInfogroup[i].GetAchieveComplete())
                {
                    aInfogroup[i].SetAchieveInfoUI();
                    searching = false;
                }
                else
                {
                    if (!aInfogroup[i].GetRewardComplete())
                    {
                        aInfogroup[i].SetAchieveInfoUI();
                        searching = false;
                        waitRewardAchieve = aInfogroup[i];
                    }
                }
            }
        }
        if (searching)
        {
            aInfogroup[aInfogroup.Length - 1].SetAchieveInfoUI();
            searching = false;
        }
    }
}
