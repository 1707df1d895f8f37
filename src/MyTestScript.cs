/*
 * Test component whose AdvancedInspector [Inspect] members act as buttons and readouts during
 * play. It can write level scores, add gold and diamonds, set or read any item value, and show the
 * current level, UI page, page-change protection and UI animation count. It can also force a level
 * complete, the next infinity-mode phase or a cumulative-score achievement. Readouts return
 * defaults outside play mode, because the singletons they read exist only while playing. When
 * isKeyboardControl is on, Update maps arrow keys, Left Alt and Space to session moves and camera
 * changes.
 */
using UnityEngine;
using AdvancedInspector;

/// <summary>
/// 遊戲測試腳本
/// </summary>
public class MyTestScript : MonoBehaviour
{

    [SerializeField]
    private int TestSetItemValue = 0;
    [SerializeField]
    private ItemID TestSetItemID = ItemID.None;
    [SerializeField]
    private ItemID TestCheckItemId = ItemID.None;

    [Inspect]
    public LevelType ltype;
    [Inspect]
    private int completIndex;

    public bool isKeyboardControl = false;

    /// <summary>
    /// Writes score 101 for episode indices 0 to level-1. For example, level 3 writes indices 0, 1
    /// and 2, and level 0 writes nothing.
    /// </summary>
    public void TestSetLevelScore(int level)
    {
        for (int i = 0; i < level; i++)
        {
            ProfileAssistant.main.currentUser.SaveEpisodeScore(i, 101);
        }
    }

    public void TestIncLevelIndex()
    {

        // Acts only while a level is left to clear. Once a level is cleared, level is the index
        // of the next one to play, so scores are written up to and including it.
        if (ProfileAssistant.main.currentUser.level >= LevelManager.main.EpisodeLevelCount())
            return;

        // For example, a level of 4 passes 5, which writes scores for indices 0 to 4.
        TestSetLevelScore(ProfileAssistant.main.currentUser.level + 1);
    }

    public void TestAddGold(int addGold)
    {
        ProfileAssistant.main.currentUser[ItemID.gold] += addGold;
        // Saved at once, so the added amount lasts beyond the session.
        ProfileAssistant.main.SaveOnDevice();
    }

    public void TestAddDiamond(int addDiamond)
    {
        ProfileAssistant.main.currentUser[ItemID.diamond] += addDiamond;
        ProfileAssistant.main.SaveOnDevice();
    }

    public void TestSetLastLevelClear()
    {
        // With 10 episode levels this passes 9, which writes scores for indices 0 to 8.
        TestSetLevelScore(LevelManager.main.EpisodeLevelCount() - 1);
    }

    [Inspect]
    public int LastLevelIndex
    {
        get
        {
            if (!Application.isPlaying)
                return 0;

            return ProfileAssistant.main.currentUser.level;
        }
    }

    [Inspect]
    public void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    [Inspect]
    public string CurPage
    {
        get
        {
            if (!Application.isPlaying)
                return string.Empty;

            return UIAssistant.main.GetCurrentPage();
        }
    }

    [Inspect]
    public bool ProtectChangePage
    {
        get
        {
            if (!Application.isPlaying)
                return false;

            return UIAssistant.ProtectChangePage;
        }
    }

    [Inspect]
    public void TestSetValue()
    {
        if (!Application.isPlaying)
            return;

        // Changes only the in-memory profile. Unlike TestAddGold, nothing is saved to the device
        // here.
        ProfileAssistant.main.currentUser[TestSetItemID] = TestSetItemValue;
    }

    [Inspect]
    public int TestCheckItemValue
    {
        get
        {
            if (!Application.isPlaying)
                return 0;

            return ProfileAssistant.main.currentUser[TestCheckItemId];
        }
    }


    [Inspect]
    public int UiAnimationCount
    {
        get
        {
            if (!Application.isPlaying)
                return 0;

            return CPanel.uiAnimation;
        }
    }

    //test level策略
    [Inspect]
    public void TestLevelComplete()
    {
        LevelManager.main.OnMissionComplete();
    }

    [Inspect]
    public void TestNextPhase()
    {
        // InfinityModePhaseManager.main is only set in that mode, so the call is skipped
        // otherwise.
        if (!InfinityModePhaseManager.main) return;
        InfinityModePhaseManager.main.TestNextPhase();
    }

    [Inspect]
    public void TestCompleteModeScore()
    {
        if (!Application.isPlaying)
            return;

        AchievementManager.DefaultAchievement[] achievements = null;

        // Episode mode has no cumulative-score list, so it exits. Each of the other listed modes
        // picks its own achievement array.
        switch (ltype)
        {
            case LevelType.Episode:
                return;
            case LevelType.A:
                achievements = AchievementManager.main.AModeCumulative_score;
                break;
            case LevelType.B:
                achievements = AchievementManager.main.BModeCumulative_score;
                break;
            case LevelType.C:
                achievements = AchievementManager.main.CModeCumulative_score;
                break;
            case LevelType.D:
                achievements = AchievementManager.main.DModeCumulative_score;
                break;
        }

        // Uses the chosen achievement's target as the score, so the check sees that threshold
        // reached. completIndex must be within the array's bounds.
        int curScore = achievements[completIndex].targetNum;
        AchievementManager.main.CheckCumulativeScore(ltype, curScore);
    }

    private void Update()
    {
        if (!isKeyboardControl) 
            return;

        // Keys act only while a play session is running.
        if (!SessionManager.main.isPlaySession)
            return;

        //右
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SessionManager.main.RightStep();
        }//左 
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SessionManager.main.LeftStep();
        }//下
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            SessionManager.main.BackStep();
        }//上
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            SessionManager.main.ForwardStep();
        }//change view mode
        else if (Input.GetKeyDown(KeyCode.LeftAlt))
        {
            MyUIController.main.ChangeViewMode();
        }//change view rotate
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            MyUIController.main.CamNextRotate();
        }//放開
        else if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.UpArrow))
        {
            SessionManager.main.CancelContinuMove();
        }
    }
}
