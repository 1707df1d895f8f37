/*
 * Runs one infinite-mode panel for the level type in ltype. It shows the last and best scores,
 * offers score-threshold rewards one at a time, starts a session at the cost of a life, and
 * updates the world rank from leaderboard events. Start wires the buttons, fills each reward row
 * and subscribes to the leaderboard event. OnEnable re-reads the best score and recomputes the
 * reward offer each time the panel shows. SaveScore stores the result of a session. The static
 * curMode records which panel started that session.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class InfinityMode : MonoBehaviour {

    /// <summary>
    /// ltype keys everything per mode: the level info, the stored best score, the reward flags and
    /// the leaderboard lookup.
    /// </summary>
    public LevelType ltype;
    [SerializeField]
    private Button rewardBtn;
    [SerializeField]
    private Button startBtn;
    [SerializeField]
    private Text scoreLbl;
    [SerializeField]
    private Text highscoreLbl;
    [SerializeField]
    private Text myRankLbl;
    [SerializeField]
    private Image myIcon;
    public int highScore;
    public int lastScore;
    LevelInfo li;
    Sprite defaulttexture;
    public List<InfinityRewardInfo> lRewardInfo = new List<InfinityRewardInfo>();

    public string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
    /// <summary>
    /// Holds the panel whose start button was last pressed, so only one panel is recorded at a
    /// time.
    /// </summary>
    public static InfinityMode curMode = null;
    /// <summary>
    /// Index of the tier that rewardBtn currently claims; -1 means no tier is claimable.
    /// </summary>
    public int rewardItemIndex = -1;
    public Image bgImage;
    [SerializeField]
    private Button selectModeBtn;
    [System.Serializable]
    public class InfinityRewardInfo {
        public int score;
        public ItemID rewardID;
        public int rewardItemCount;
        public bool isRewarded;
        public GameObject rewaredMark;
        public Image rewardItemImage;
        public Text scoreLbl;
        public Text rewardCountLbl;

        public void Inital() {
            rewardItemImage.sprite = MyGameAssistant.main.GetItemSprite(rewardID);
            scoreLbl.text = score.ToString();
            rewardCountLbl.text = rewardItemCount.ToString();
        }

    }
    void Start() {
        startBtn.onClick.AddListener(OnClickStartBtn);

        li = LevelManager.main.GetLevelInfo(ltype, 0);
 

        for (int i = 0; i < lRewardInfo.Count; i++) {
            lRewardInfo[i].Inital();
        }

        myRankLbl.text = "World Rank: -";
        myIcon.sprite = LevelModeManager.main.myAvata;
        LevelModeManager.main.OnRecivedLeaderboard += OnRecivedLeaderboard;
        selectModeBtn.onClick.AddListener(SelectModeBtn);
    }


    void SelectModeBtn() {
        LevelModeManager.main.SetCurMode(this);
    }
    void OnScoreSbumitted(GP_LeaderboardResult result) {
        SA_StatusBar.text = "Score Submit Resul:  " + result.Message;
        if (result.IsSucceeded) {
            // After a successful submit, this reloads up to 10 scores around the player.
            GooglePlayManager.Instance.LoadPlayerCenteredScores(LEADERBOARD_ID, LevelModeManager.displayTime, LevelModeManager.displayCollection, 10);

        }
    }

    void OnEnable() {

        // The best score is re-read on every enable, so returning from a session shows a new best
        // and can unlock tiers.
        highScore =ProfileAssistant.main.currentUser.GetLevelScore(ltype);
        scoreLbl.text = lastScore.ToString();
        highscoreLbl.text = highScore.ToString();
        CheckRewardState();

    }

    void OnClickStartBtn() {
        SelectModeBtn();
        // Clicks are ignored while a UI animation runs or a page change is locked.
        if (CPanel.uiAnimation > 0 || UIAssistant.ProtectChangePage) return;
        AudioAssistant.Shot("UIButton");
        // With no lives and no unlimited-lives span running, the store opens instead of a session
        // starting.
        if (ProfileAssistant.main.currentUser[ItemID.life] <= 0 && Reference.Get("UnlimitedLifesSpan") == 0 ) {
            MyGameAssistant.main.ShowStore(StoreItemName.LifeFull);
            return;
        }

        // One life is spent and saved before the session starts, unless unlimited lives run.
        if (Reference.Get("UnlimitedLifesSpan") == 0) {
            ProfileAssistant.main.currentUser[ItemID.life]--;
            ProfileAssistant.main.SaveOnDevice();
        }
        curMode = this;
        LevelManager.main.SetlevelType(ltype);
        SessionManager.main.StartSession(0);
    }


    /// <summary>
    /// Offers only the lowest-index tier that is unclaimed and within the best score. Example:
    /// tiers at 100, 500 and 1000, best 600, tier 0 claimed: index 1 is offered and tier 2 stays
    /// locked. Listeners are cleared first, so repeated calls never stack click handlers.
    /// </summary>
    void CheckRewardState() {
        rewardItemIndex = -1;
        rewardBtn.onClick.RemoveAllListeners();
        rewardBtn.interactable = false;
        bool offered = false;
        for (int i = 0; i < lRewardInfo.Count; i++) {
            // The claim flag is an int on the user profile, keyed by the mode name plus the tier
            // index.
            bool isRewarded = ProfileAssistant.main.currentUser[ltype.ToString() + i + "_IsRewarded"] == 1;
            lRewardInfo[i].rewaredMark.SetActive(isRewarded);
            if (!isRewarded && !offered && lRewardInfo[i].score <= highScore) {
                rewardBtn.interactable = true;
                offered = true;
                rewardBtn.onClick.AddListener(RewardBtnClick);
                rewardItemIndex = i;
            }
        }
    }
    void RewardBtnClick() {
        // The lock plus the -1 check stop a second claim while the coin animation is running.
        if ( UIAssistant.ProtectChangePage ||  rewardItemIndex ==-1) return;
        UIAssistant.ProtectChangePage = true;
        Sprite s = MyGameAssistant.main.GetItemSprite(lRewardInfo[rewardItemIndex].rewardID);
        ProfileAssistant.main.currentUser[lRewardInfo[rewardItemIndex].rewardID] += lRewardInfo[rewardItemIndex].rewardItemCount;
        // The item count and the claim flag are saved together before the tween starts.
        ProfileAssistant.main.currentUser[ltype.ToString() + rewardItemIndex + "_IsRewarded"] = 1;
        ProfileAssistant.main.SaveOnDevice();
        AudioAssistant.Shot("Coindrop");        
        Vector3 targetPos =  LevelModeManager.main.GetRewardItemTargetPos(lRewardInfo[rewardItemIndex].rewardID);
        RewardCoinTween rct = MySpawnPool.main.GetRewardItem(transform);
        // When the tween completes, the callback refreshes the counters, releases the lock and
        // recomputes offers, so the next tier can become claimable.
        rct.StartTween2(10, s, ( lRewardInfo[rewardItemIndex].rewardItemImage).transform.position, targetPos, 0.5f, 1.5f, Ease.InBack,
            () => {
                ItemCounter.RefreshAll();
                UIAssistant.ProtectChangePage = false;
                CheckRewardState();
            } );

    }

    void OnRecivedLeaderboard() {
  
        ModeRankingInfo mri = LevelModeManager.main.GetLeaderboard(ltype);
        // If leaderboard data is missing for this mode, the rank label is left unchanged.
        if (mri == null || mri.lboard == null) return;
        myRankLbl.text = "World Rank:" + mri.myRankingText;
        myIcon.sprite = LevelModeManager.main.myAvata;
    }

    public void SaveScore()
    {
        // lastScore is always recorded and fed to the cumulative achievement check. The stored
        // best changes only on a strictly higher score: best 800, new 800 is not saved.
        lastScore = LevelManager.main.GetCurLevelScore();
        AchievementManager.main.CheckCumulativeScore(ltype, lastScore);
        if (lastScore <= ProfileAssistant.main.currentUser.GetLevelScore(ltype))
            return;
        ProfileAssistant.main.currentUser.SaveCurLevelScore(ltype, lastScore);
        ProfileAssistant.main.SaveOnDevice();

    }

    public void ShareBtn()
    {
        // Shares highScore as it was last refreshed in OnEnable.
        string message = string.Format("{0} Mode  Best Score : {1}",ltype.ToString() , highScore);
        MyGameAssistant.main.ShareWithMsg(message);
    }

}
