/*
 * Fills one level cell in the episode level list and starts that level when it is tapped. SetData
 * looks up the level's LevelInfo, toggles mission icons, and then calls Refresh. Refresh uses
 * saved episode scores to set the lock state, reward icon and time label. The static IsLocked and
 * IsItCurrentLevel rules depend only on the current user's scores, so neighbouring cells agree on
 * which level is current. Initialize runs a looping DOTween pulse on the play button of the
 * current level, and OnDisable kills that tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelButton : MonoBehaviour
{
	public int levelIndex;

    [SerializeField]
    Text levelNumber;
    [SerializeField]
    Text sessionTimeLbl;
    [SerializeField]
    GameObject mGo;
    [SerializeField]
    Image btnBg;
    [SerializeField]
    Color openColor;
    [SerializeField]
    Color closeColor;
    [SerializeField]
    GameObject goalMission;        
    [SerializeField]
    GameObject goldMission;   
    [SerializeField]
    GameObject diamondMission;      
    [SerializeField]
    GameObject removeEnemy;      
    [SerializeField]
    GameObject matchKeyMission;
    [SerializeField]
    GameObject startGo;
    [SerializeField]
    GameObject lockGo;


    [SerializeField]
    GameObject rewardCheckMark;
    [SerializeField]
    Image rewardIconImage;
    [SerializeField]
    Text rewardNumLbl;  
    GameObject rewardNumLblGo;

    LevelInfo li;
    bool isActive = false;
    public bool isCurrent;
    bool isClosed = true;
    #region Unity Function
    void Awake()
    {
        rewardNumLblGo = rewardNumLbl.gameObject;
    }

	public void SetData(int lIndex)
	{
        // An index of -1 marks the cell as empty, and the method returns before any lookup.
        if (lIndex == -1)
            isActive = false;
        else
            isActive = true;


		levelIndex = lIndex;


        if (!isActive)
            return;

       li = LevelManager.main.GetEpisodeLevelInfo(levelIndex);

		
		// If no LevelInfo is found, the icons and Refresh are skipped.
		if (!li)
			return;		

        // A mission count of -1 means the level has no mission of that type, so its icon stays
        // hidden.
        goalMission.SetActive(li.GetMissionCount( MissionType.TargetPosition ) != -1);
        goldMission.SetActive(li.GetMissionCount( MissionType.Coin ) != -1 );
        diamondMission.SetActive(li.GetMissionCount(MissionType.Diamond) != -1);
        removeEnemy.SetActive(li.GetMissionCount(MissionType.RemoveBoss) != -1);
        matchKeyMission.SetActive(li.GetMissionCount(MissionType.MatchKeyHolder) != -1);

        Refresh();
    }



    void OnEnable()
    {

    }

    void OnDisable()
    {
        playBtnTrans.DOKill(false);
    }

    #endregion

    /// <summary>
    /// Runs Initialize first so isCurrent is set. The score branch below can then override the
    /// reward label shown in the reward branch.
    /// </summary>
    void Refresh()
    {
        mGo.SetActive(isActive);

        Initialize();

        isClosed = IsLocked(levelIndex);
        btnBg.color = isClosed ? closeColor : openColor;
        startGo.SetActive(!isClosed);
        lockGo.SetActive(isClosed);

        if (li && li.reward != MissionRewardType.None)// reward에 뭔가 있으면
        {
            rewardNumLblGo.SetActive(true);

            Sprite itemSprite = null;
            switch (li.reward)
            {
                case MissionRewardType.None:
                    break;
                case MissionRewardType.Gold:
                    itemSprite = MyGameAssistant.main.GetItemSprite(ItemID.gold);
                    rewardNumLbl.text = li.rewardCount.ToString();
                    break;
                case MissionRewardType.Diamond:
                    itemSprite = MyGameAssistant.main.GetItemSprite(ItemID.diamond);
                    rewardNumLbl.text = li.rewardCount.ToString();
                    break;
                case MissionRewardType.Character:
                    itemSprite = MyGameAssistant.main.GetItemSprite(li.rewardCharacterID);
                    // Character rewards show only the icon and no count.
                    rewardNumLblGo.SetActive(false);
                    break;
                case MissionRewardType.Item:
                    itemSprite = MyGameAssistant.main.GetItemSprite(li.rewardItemID);
                    rewardNumLbl.text = li.rewardCount.ToString();
                    break;
                default:
                    break;
            }

            if (itemSprite)
            {
                rewardIconImage.sprite = itemSprite;
            }
        }


        if (ProfileAssistant.main.currentUser.GetEpisodeScore(levelIndex) > 0) //점수를 갖고 있으면 
        {
            // The score is shown in seconds, and the check mark marks the level as cleared.
            sessionTimeLbl.text = string.Format("{0} sec.",ProfileAssistant.main.currentUser.GetEpisodeScore(levelIndex).ToString());
			rewardCheckMark.SetActive(true);
        }
        else
        {            
            sessionTimeLbl.text = "∞ sec.";
            rewardNumLblGo.SetActive(false);
            
			if (li && li.reward != MissionRewardType.None)
			{
				rewardCheckMark.SetActive(false);
			}

			// An unplayed level shows its reward count only when it is the current level; later
			// levels show a question-mark icon instead of the reward.
			if (IsItCurrentLevel(levelIndex))
			{
				rewardNumLblGo.SetActive(true);
			}
			else
			{
                rewardNumLblGo.SetActive(false);
				rewardIconImage.sprite = MyGameAssistant.main.GetItemSprite("questionmark");
			}            
        }        
    }

    [SerializeField]
    Transform playBtnTrans;
    public void Initialize()
    {
        // Level label is 1-based, so index 0 shows "Lv.1".
        isCurrent = IsItCurrentLevel(levelIndex);

        if (levelNumber)
            levelNumber.text = string.Format("Lv.{0}" , levelIndex + 1);

        // Kills any earlier pulse before choosing a new state, so repeated Refresh calls never
        // stack tweens.
        playBtnTrans.DOKill(false);
        if (isCurrent)
        {
            // Scales to 1.2 over 1 second and repeats forever until it is killed.
            playBtnTrans.DOScale(1.2f , 1f).SetLoops(-1);
        }
        else
        {
            playBtnTrans.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Level 0 is never locked; level n is locked while level n-1 has a score of 0.
    /// </summary>
    internal static bool IsLocked(int level)
	{
		return level > 0 && ProfileAssistant.main.currentUser.GetEpisodeScore(level - 1) == 0;
	}
    /// <summary>
    /// The current level is the first unscored one after a scored one. For example, with scores 12,
    /// 0, 0, level 1 is current, and level 2 is not because level 1 has no score.
    /// </summary>
    internal static bool IsItCurrentLevel(int levelIndex)
    {         
        return ProfileAssistant.main.currentUser.GetEpisodeScore(levelIndex) == 0
            && IsLocked(levelIndex + 1)
            && (levelIndex <= 0 || ProfileAssistant.main.currentUser.GetEpisodeScore(levelIndex - 1) > 0);
    }

    #region Public Function
    /// <summary>
    /// The click sound plays even when the level is locked.
    /// </summary>
    public void OnClick()
    {        
        AudioAssistant.Shot("UIButton");

        if (isClosed)
            return;


        // Indexes past the last episode level open the MoreLevels page; with 20 levels, index 20
        // gives 19 < 20.
        if (LevelManager.main.EpisodeLevelCount() - 1 < levelIndex)
        {
            UIAssistant.main.ShowPage("MoreLevels");
            return;    
        }

        LevelManager.main.SetlevelType(LevelType.Episode);
        SessionManager.main.StartSession(levelIndex);
    }
    #endregion
}
