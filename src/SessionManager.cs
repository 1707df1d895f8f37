/*
 * Runs one play session from level load to win, loss or quit. StartSession stops coroutines, calls
 * Reset and runs IStartSession, which rebuilds the level container and character, plays the intro,
 * then sets startGame and starts the limit and session-time coroutines. During play, the
 * movesCount and timeLeft setters notify listeners and raise warnings or the "NoMoreMoves" page.
 * Completion, death, resurrection, restart and quit each run a coroutine that waits for
 * CPanel.uiAnimation to reach zero before changing pages. The flags isPlaySession, startGame,
 * timeWait and reachedTheTarget are shared gates read by all these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SessionManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; other scripts reach this component through it.
    /// </summary>
    public static SessionManager main;

    /// <summary>
    /// Parent of the instantiated level and character. IStartSession destroys and recreates it each
    /// session, and IQuit destroys it.
    /// </summary>
    private Transform levelContainer;

    public Transform characterPrefab;

    [HideInInspector]
    public WELROZO.WELROZOPlayerController pCtrl;
    [HideInInspector]
    public Transform activeCharacter;

    private List<WELROZO.LevelTiles> levelTiles;
    /// <summary>
    /// Index into the current level type's levels; StartSession rejects values above
    /// CurLevelTypeLevelCount() - 1.
    /// </summary>
    public int curLevel = 0;
    [SerializeField]
    private Transform fieldRoot;

    /// <summary>
    /// Stays true from the end of the intro until completion or quit, and keeps CheckSessionTime
    /// counting.
    /// </summary>
    public bool isPlaySession = false;
    /// <summary>
    /// Gates the step methods and the TimeLimitation countdown; cleared on death, on running out of
    /// moves or time, and on completion.
    /// </summary>
    public bool startGame = false;
    public bool isOnGame = false;
    private int PlayCount = 0;

    // Variabel buat limitation
    private float _timeLeft = 0;

    /// <summary>
    /// Every assignment, including -= and += and the chained one in Reset, invokes OnChangeTimeLeft
    /// with the new value.
    /// </summary>
    public float timeLeft
    {
        set
        {
            _timeLeft = value;
            OnChangeTimeLeft(_timeLeft);
        }
        get { return _timeLeft; }
    }

    /// <summary>
    /// Starts as an empty lambda so the setter can invoke it without a null check.
    /// </summary>
    public Action<float> OnChangeTimeLeft = (a) => { };

    private int _movesCount = 0;

    /// <summary>
    /// Every assignment fires OnChangeMoveCount and clears MovableKey.lastMoveKey. The limit checks
    /// below run only on move-limited levels before a win. With warningMove 30, dropping from 31 to
    /// 30 starts the warning display, each later move at 30 or below plays "Bow", and reaching 0
    /// shows "NoMoreMoves" and stops input. Adding moves back above 30 restores the background
    /// colour.
    /// </summary>
    public int movesCount
    {
        set
        {
            _movesCount = value;
            OnChangeMoveCount(_movesCount);

            //用來判斷若可以進行Backstep，則反灰按鈕
            MovableKey.lastMoveKey = null;

            if (isMoveLimitation && !reachedTheTarget)
            {
                // Uses <= so a count pushed below zero by further changes still shows the page.
                if (movesCount <= 0)
                {
                    UIAssistant.main.ShowPage("NoMoreMoves");
                    startGame = false;
                }

                if (movesCount <= warningMove && !isWarning)
                {
                    isWarning = true;
                    LimitationDisplay.StartWarningLimitation();
                }

                if (movesCount > warningMove && isWarning)
                {
                    isWarning = false;
                    LimitationDisplay.ResetLimitationBGColor();
                }

                if (isWarning)
                {
                    AudioAssistant.Shot("Bow");
                }
            }
        }
        get { return _movesCount; }
    }

    /// <summary>
    /// Declared with a float parameter; the int count converts implicitly when invoked.
    /// </summary>
    public Action<float> OnChangeMoveCount = (a) => { };

    /// <summary>
    /// achieveMove is cleared only by Reset, so moves made before a resurrection still count toward
    /// the move achievement checked in IComplete.
    /// </summary>
    public void PlayerMove()
    {
        AudioAssistant.Shot("Step");
        movesCount--;
        achieveMove++; //儲存移動次數
    }

    [SerializeField]
    private int warningTime = 20;

    [SerializeField]
    private int warningMove = 30;

    // Variable End
    private bool isWarning = false;
    private int achieveMove = 0;
    /// <summary>
    /// Whole seconds counted by CheckSessionTime. It is also saved as the episode score, sent in
    /// analytics, raised to at least 1 on completion and set to 999 by LevelCompleteBtn.
    /// </summary>
    public int sessionTime = 0;
    /// <summary>
    /// Set only in IComplete and cleared in Reset. Once set, PlayerDead, SetShield and both limit
    /// checks stop acting.
    /// </summary>
    public bool reachedTheTarget { get; private set; }

    /// <summary>
    /// Ends the TimeLimitation loop once completion starts.
    /// </summary>
    public bool targetRoutineIsOver = false;
    [SerializeField]
    private Camera fieldCamera;

    /// <summary>
    /// Pauses the TimeLimitation countdown. It is set on death and when time runs out, and cleared
    /// by resurrection, IIncreaseLimitation and a new session.
    /// </summary>
    private bool timeWait = false;

    /// <summary>
    /// True only when the cleared level is the one LevelButton.IsItCurrentLevel reports as current;
    /// it gates the reward branch in IComplete.
    /// </summary>
    public static bool isCanReward = false;

    private int playerLives = 3;

    public bl_MiniMap minimap;

    [SerializeField]
    private TextFx.TextFxUGUI startTextFx;

    [SerializeField]
    private TextFx.TextFxUGUI levelCompleteTextFx;

    [SerializeField]
    private TextFx.TextFxUGUI gameOverTextFx;

    /// <summary>
    /// Taken from the instantiated pattern in MakeLevel and read by SetLimitation and
    /// IStartSession. The reward and music code read LevelManager.CurLevelInfo instead.
    /// </summary>
    public static LevelInfo CurLevelInfo;

    [HideInInspector]
    public WELROZO.Pattern curLevelPattern;

    [HideInInspector]
    public Transform startPosition;

    /// <summary>
    /// Incremented by each IStartSession, so restarts of the same level add to it. Completion and
    /// quit zero it, but Reset does not. It is sent with every analytics event.
    /// </summary>
    private int levelTryNum = 0;

    [SerializeField]
    private Transform arrowKeyTipPref;

    /// <summary>
    /// Profile key; the arrow-key tip spawns while the stored value is 0.
    /// </summary>
    private readonly string saveKeyTutArrowKey = "saveKeyTutArrowKey";

    private bool isMoveLimitation = false;

    /// <summary>
    /// Pooled marker spawned at death. It is recalled on resurrection, on a new session and on
    /// quit.
    /// </summary>
    private Transform resurrectionMark;

    [SerializeField]
    private Button keyHolderHintBtn;
    [SerializeField]
    private Button backStepMovableKeyBtn;
    [SerializeField]
    private GameObject keyHolderHintBtnRoot;
    [SerializeField]
    private GameObject backStepMovableKeyBtnRoot;

    /// <summary>
    /// True while a key-holder hint animation runs. It blocks SetKeyHolderHint, the back-step
    /// button and a second hint until the hint callback clears it.
    /// </summary>
    private bool isHintProcess = false;
    /// <summary>
    /// Awake runs before any Start, so other components can use main from their own Start.
    /// </summary>
    private void Awake()
    {
        main = this;
    }

    // Use this for initialization
    private void Start()
    {
        // Relies on LevelManager.main being assigned by the time this Start runs.
        LevelManager.main.OnMissionComplete += OnMissionComplete;
        MyKeyHolder.OnChangeActive += SetKeyHolderHint;
        UIAssistant.onShowPage += OnChangePage;
    }

    /// <summary>
    /// StopAllCoroutines also ends CheckSessionTime, TimeLimitation and any intro still running, so
    /// sessionTime keeps the value it had at this moment.
    /// </summary>
    private void OnMissionComplete()
    {
        WELROZO.TVNTAIController.SetActiveAll(false);
        StopAllCoroutines();
        StartCoroutine(IComplete());
    }

    [SerializeField] private float delayDeathAnim = 4f;

    /// <summary>
    /// Sets the end flags first so setters, death, shield and the time loop stop reacting. It then
    /// plays the target panel tween and the complete text together, shows the portal, hides the
    /// character, records score and achievements, shows an ad, and finally the reward or "YouWin"
    /// page. Last, it disables the controller and advances the episode pointer.
    /// </summary>
    private IEnumerator IComplete()
    {
        MyUIController.main.JoysticVisible(false);
        reachedTheTarget = true;
        targetRoutineIsOver = true;
        startGame = false;
        isPlaySession = false;

        gameOverTextFx.GameObject.SetActive(false);

        // yield return 0 waits one frame; each such loop holds page changes until no panel
        // animation is counted.
        while (CPanel.uiAnimation > 0)
            yield return 0;
        UIAssistant.main.ShowPage("Field");

        while (CPanel.uiAnimation > 0)
            yield return 0;

        yield return new WaitForSeconds(0.5f);

        bool isWaitPanel = true;
        StartCoroutine(TargetPanelTweener.main.IStartTween(false, () => { isWaitPanel = false; }));

        AudioAssistant.Shot("Win");

        bool isWait = true;
        levelCompleteTextFx.gameObject.SetActive(true);
        levelCompleteTextFx.AnimationManager.PlayAnimation(() => { isWait = false; });

        // Each callback clears its own flag, so the loop waits for both the panel tween and the
        // text, whichever ends last.
        while (isWait || isWaitPanel)
            yield return 0;

        //Player the Effect
        MySpawnPool.main.GetMyItem(MyPoolItem.Portal, activeCharacter.position);
        yield return new WaitForSeconds(0.5f);
        activeCharacter.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        //紀錄成就
        isCanReward = LevelButton.IsItCurrentLevel(curLevel);
        // A finish under one second would leave 0; it is saved as 1.
        if (sessionTime <= 0) sessionTime = 1;

        CustomAnalyticsEvent("Success");

        ProfileAssistant.main.currentUser.SaveEpisodeScore(curLevel, sessionTime);
        AchievementManager.main.CheckClearTime(curLevel, sessionTime);
        // Passes a one-based count: clearing index 4 reports 5 levels cleared.
        AchievementManager.main.CheckClearLevel(curLevel + 1);

        AdAssistant.main.ShowInterstitialAd(true);

        while (UIAssistant.ProtectChangePage)
            yield return 0;

        while (CPanel.uiAnimation > 0)
            yield return 0;

        // Experience and the move-count achievement are granted only on this branch. "YouWin" is
        // shown here only when no reward applies.
        if (isCanReward && CurLevelInfo.reward != MissionRewardType.None)
        {
            PlayerManager.main.IncreaseExp(100);
            RewardManager.main.SetReward(LevelManager.CurLevelInfo.reward, LevelManager.CurLevelInfo.rewardCharacterID, LevelManager.CurLevelInfo.rewardCount, true);
            AchievementManager.main.CheckClearMoveCount(achieveMove);
        }
        else
        {
            UIAssistant.main.ShowPage("YouWin");
        }

        AudioAssistant.Shot("Fanfare");

        while (CPanel.uiAnimation > 0)
            yield return 0;

        pCtrl.activate = false;

        //如果關卡沒有大於於遊戲內的關卡數才算達到終點，不然就是無盡版...
        if (LevelManager.main.curLevelType == LevelType.Episode
            && LevelManager.main.CurLevelTypeLevelCount() - 1 > curLevel)
        {
            // With 10 levels, finishing index 8 sets the pointer to 9, while finishing index 9
            // leaves it unchanged because 9 > 9 is false.
            EpisodeListBtn.SetCurLevel(curLevel + 1);
        }

        levelTryNum = 0;
        ProfileAssistant.main.SaveOnDevice();
    }

    private void Reset()
    {
        achieveMove = 0;
        isMoveLimitation = false;
        isHintProcess = false;

        isCanReward = false;

        // Right-to-left: PlayCount, sessionTime and timeLeft become 0, then movesCount.
        // isMoveLimitation was cleared above, so this zero skips the "NoMoreMoves" check in the
        // setter.
        movesCount = (int)(timeLeft = sessionTime = PlayCount = 0);
        isPlaySession = false;
        isOnGame = false;
        startGame = false;

        isWarning = false;
        LimitationDisplay.ResetLimitationBGColor();

        reachedTheTarget = false;
        targetRoutineIsOver = false;
    }

    /// <summary>
    /// Needs levelContainer to exist, as IStartSession creates it just before. The pattern must
    /// contain a tile with isStartPos; otherwise Find returns null and reading mTrans throws.
    /// </summary>
    private void MakeLevel()
    {
        Transform tempLevel = Instantiate(LevelManager.main.GetCurLevelTypePattern(curLevel).transform);

        tempLevel.SetParent(levelContainer);
        tempLevel.localPosition = Vector3.zero;
        tempLevel.localRotation = Quaternion.identity;

        curLevelPattern = tempLevel.GetComponent<WELROZO.Pattern>();
        CurLevelInfo = tempLevel.GetComponent<LevelInfo>();

        levelTiles = curLevelPattern.levelTiles;

        if (activeCharacter == null)
        {
            activeCharacter = Instantiate(characterPrefab);
        }

        // Set in world space before parenting; SetParent keeps the world position by default.
        activeCharacter.position = Vector3.zero;
        activeCharacter.rotation = Quaternion.identity;
        activeCharacter.SetParent(levelContainer);

        startPosition = levelTiles.Find(x => x.isStartPos).mTrans;
        pCtrl = activeCharacter.GetComponent<WELROZO.WELROZOPlayerController>();
        pCtrl.SetActive(startPosition, false);

        MyUIController.main.SetCameraTargetParent(activeCharacter, Vector3.zero);
    }

    /// <summary>
    /// Shows and freezes "Loading", clears pools, tiles and the old container, then builds a new
    /// container and level and sets up the minimap. It then applies the level colour, unfreezes
    /// loading and runs the tile tweens, intro and camera zoom in parallel. After optional camera
    /// tracking it starts the session flags, limits and helper coroutines.
    /// </summary>
    private IEnumerator IStartSession()
    {
        levelTryNum++;

        UIAssistant.main.SetPanelVisible("Loading", true, false);
        UIAssistant.main.FreezPanel("Loading", true);
        UIAssistant.main.SetPanelVisible("LevelListUI", false, false);
        // Held only while pooled UI items are released; IQuit and IRestartGame wait on this flag.
        UIAssistant.ProtectChangePage = true;

        while (CPanel.uiAnimation > 0)
            yield return 0;

        //Destroy the level.
        MyUIItemPoolManager.main.ReleaseAll();

        yield return new WaitForSeconds(0.1f);

        if (resurrectionMark)
        {
            MySpawnPool.main.RecalMyItem(MyPoolItem.ResurrectionMark, resurrectionMark);
        }

        timeWait = false;
        UIAssistant.ProtectChangePage = false;

        MySpawnPool.main.DespawnAll();
        WELROZO.LevelTiles.ClearAll();

        MyUIController.main.SetCameraTargetParent(null, Vector3.zero, false);

        if (levelContainer)
        {
            Destroy(levelContainer.gameObject);
        }

        // A fresh empty object each session, placed at fieldRoot's local origin.
        levelContainer = new GameObject().transform;
        levelContainer.SetParent(fieldRoot);
        levelContainer.localPosition = Vector3.zero;

        UIAssistant.main.ShowPage("Field");
        MyUIController.main.JoysticVisible(false);
        UIAssistant.main.SetPanelVisible("cancel track btn", false, true);

        while (CPanel.uiAnimation > 0)
            yield return 0;

        // The minimap is reset before the level is built and initialised after, and the loop below
        // waits until it reports done.
        minimap.Reset();

        yield return new WaitForSeconds(0.1f);

        MakeLevel();

        yield return new WaitForSeconds(0.1f);

        minimap.Inital();

        while (minimap.isInital)
            yield return 0;

        yield return new WaitForSeconds(0.1f);

        // The field camera and the skybox tint both take the level's background colour.
        fieldCamera.backgroundColor = CurLevelInfo.bgColor;
        RenderSettings.skybox.SetColor("_Tint", CurLevelInfo.bgColor);

        MyUIController.main.SetInitalontrol();
        WELROZO.LevelTiles.ReadyTween();

        yield return new WaitForSeconds(0.1f);

        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();

        UIAssistant.main.FreezPanel("Loading", false);
        UIAssistant.main.SetPanelVisible("Loading", false, false);

        while (CPanel.uiAnimation > 0)
            yield return 0;

        UIAssistant.main.ShowPage("Field");

        WELROZO.LevelTiles.StartTween();

        yield return StartCoroutine(MyUtils.WaitFor(WELROZO.LevelTiles.GetReady, 0.2f));

        bool isWaitIntro = true;

        // Normal levels show the target panel. Other modes run the infinity phase intro. Both
        // signal through isWaitIntro.
        if (LevelManager.main.curLevelType == LevelType.Episode)
        {
            StartCoroutine(TargetPanelTweener.main.IStartTween(true, () => { isWaitIntro = false; }));
        }
        else
        {
            StartCoroutine(InfinityModePhaseManager.main.IFirstStart(() => { isWaitIntro = false; }));
        }

        bool isWait = true;

        // The field-of-view tween runs alongside the intro; the loop below resumes only after both
        // callbacks fire.
        MyUIController.main.SetInitalFieldofviewTween(() => { isWait = false; });

        while (isWait || isWaitIntro)
            yield return 0;

        //Player the Effect
        MySpawnPool.main.GetMyItem(MyPoolItem.Portal, activeCharacter.position);
        yield return new WaitForSeconds(0.2f);

        pCtrl.SetVisible(true);
        pCtrl.CheckGround();

        // When camera tracking runs, the joystick is not shown here; only the non-tracking branch
        // shows it.
        if (CurLevelInfo.useCamTracking && CurLevelInfo.lCamtrack.Count > 0)
        {
            MyUIController.main.RegistCamTrack(CurLevelInfo.lCamtrack);

            while (MyUIController.main.isTracking)
                yield return 0;
        }
        else
        {
            MyUIController.main.JoysticVisible(true);
        }

        if (CurLevelInfo.isTopViewMode)
            MyUIController.main.ChangeViewMode();

        AudioAssistant.Shot("Start");

        startTextFx.GameObject.SetActive(true);
        startTextFx.AnimationManager.PlayAnimation();

        //開始
        isPlaySession = true;
        // Reset here so intro and loading time are not counted.
        sessionTime = 0;
        startGame = true;

        // Update the count
        PlayCount++;

        // SetLimitation runs before isMoveLimitation is set, so the initial moves assignment skips
        // the limit checks in the setter.
        SetLimitation();

        switch (CurLevelInfo.limitationtype)
        {
            case LimitationType.Move:
                isMoveLimitation = true;
                break;

            case LimitationType.Time:
            {
                StartCoroutine(TimeLimitation());
                isMoveLimitation = false;
            }
                break;
        }

        StartCoroutine(CheckSessionTime());


        WELROZO.TVNTAIController.SetActiveAll(true);


        //首次關卡若開啟keyholder則顯示提示鈕
        if (MyKeyHolder.GetDeActiveKeyHolder > 0)
        {
            keyHolderHintBtnRoot.SetActive(true);
            backStepMovableKeyBtnRoot.SetActive(true);
            keyHolderHintBtn.interactable = true;
            backStepMovableKeyBtn.interactable = false;
        }
        else
        {
            keyHolderHintBtnRoot.SetActive(false);
            backStepMovableKeyBtnRoot.SetActive(false);
        }

        if (ProfileAssistant.main.currentUser[saveKeyTutArrowKey] == 0)
        {
            while (CPanel.uiAnimation > 0)
                yield return 0;

            TipManager.main.SpawnTip(arrowKeyTipPref, saveKeyTutArrowKey);
        }
    }

    private void OnChangePage(string s)
    {
        // The Unity object test is false for a missing or destroyed LevelInfo, so no music change
        // happens without a level.
        if (s == "Field" && LevelManager.CurLevelInfo)
        {
            AudioAssistant.main.PlayMusic(MyGameAssistant.main.GetBGM(LevelManager.CurLevelInfo.bgmType));
        }
    }

    /// <summary>
    /// Limit = base count + character bonus + player ability, truncated to int. A sum of 57.5
    /// becomes 57 moves, or 57 seconds for a time limit. LimitationType.None leaves both counters
    /// at their Reset value of 0.
    /// </summary>
    private void SetLimitation()
    {
        switch (CurLevelInfo.limitationtype)
        {
            case LimitationType.None:
                break;
            case LimitationType.Move:
                movesCount = (int)(CurLevelInfo.limitationCount + PlayerManager.SelectedCharacterInfo.GetAbility(CharacterAbilityType.BonusMissionMove) + PlayerManager.main.GetResultPlayerAbility(PlayerAbilityType.LimitationIncreaseMove));
                break;
            case LimitationType.Time:
                timeLeft = (int)(CurLevelInfo.limitationCount + PlayerManager.SelectedCharacterInfo.GetAbility(CharacterAbilityType.BonusMissionTime) + PlayerManager.main.GetResultPlayerAbility(PlayerAbilityType.LimitationIncreaseTime));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Adds 1 after each scaled second, so a session ending 1.9 seconds after start records 1. Time
    /// spent at timeScale 0 is not counted.
    /// </summary>
    private IEnumerator CheckSessionTime()
    {
        while (isPlaySession)
        {
            yield return new WaitForSeconds(1f);
            sessionTime += 1;
        }
    }

    /// <summary>
    /// Ticks once per second while startGame is set and timeWait is clear. It decrements only when
    /// timeScale is exactly 1 and clamps at 0. At warningTime or less it plays "Bow" every tick. At
    /// 0 before a win it shows "NoMoreMoves" and polls until timeWait is cleared. If no time was
    /// added, the loop condition then ends the coroutine.
    /// </summary>
    private IEnumerator TimeLimitation()
    {
        bool isTimeWarning = false;

        while (timeLeft > 0 && !targetRoutineIsOver)
        {
            while (!startGame || timeWait)
                yield return 0f;

            if (Time.timeScale == 1f)
            {
                timeLeft -= 1;
            }

            timeLeft = Mathf.Max(timeLeft, 0f);

            if (timeLeft <= warningTime)
            {
                AudioAssistant.Shot("Bow");
                if (!isTimeWarning)
                {
                    isTimeWarning = true;
                    LimitationDisplay.StartWarningLimitation();
                }
            }
            else if (isTimeWarning)
            {
                isTimeWarning = false;
                LimitationDisplay.ResetLimitationBGColor();
            }

            yield return new WaitForSeconds(1f);

            if (timeLeft <= 0 && !reachedTheTarget)
            {
                UIAssistant.main.ShowPage("NoMoreMoves");
                startGame = false;
                timeWait = true;

                while (timeWait)
                    yield return new WaitForSeconds(0.5f);
            }
        }
    }

    /// <summary>
    /// Gold is deducted and saved before the coroutine runs; with too little gold the coin store
    /// opens and nothing changes.
    /// </summary>
    public void IncreaseLimitation()
    {
        if (ProfileAssistant.main.currentUser[ItemID.gold] < Project.main.Limitation_Cost)
        {
            MyGameAssistant.main.ShowStore(StoreItemName.CoinExchanger);
            return;
        }

        ProfileAssistant.main.currentUser[ItemID.gold] -= Project.main.Limitation_Cost;
        ProfileAssistant.main.SaveOnDevice();
        StartCoroutine(IIncreaseLimitation());
    }

    /// <summary>
    /// Both bonuses are added whatever the limitation type. startGame is set first, so if the added
    /// moves still leave the count at or below zero, the setter shows "NoMoreMoves" and clears
    /// startGame again.
    /// </summary>
    private IEnumerator IIncreaseLimitation()
    {
        while (CPanel.uiAnimation > 0)
            yield return 0;

        UIAssistant.main.ShowPage("Field");

        while (CPanel.uiAnimation > 0)
            yield return 0;

        startGame = true;
        timeWait = false;
        timeLeft += Project.main.IncreaseLimitationTime;
        movesCount += Project.main.IncreaseLimitationMove;
    }

    /// <summary>
    /// pauseStatus is not read, so this runs on both pause and resume during active play.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (isPlaySession && startGame)
            UIAssistant.main.ShowPage("Pause");
    }

    /// <summary>
    /// With 10 levels, level 10 returns because 9 &lt; 10, and level 9 is accepted.
    /// </summary>
    public void StartSession(int level)
    {
        if (LevelManager.main.CurLevelTypeLevelCount() - 1 < level)
            return;
        StopAllCoroutines();
        Reset();
        curLevel = level;
        LevelManager.main.LoadLevel(curLevel);
        AudioAssistant.main.PlayMusic(MyGameAssistant.main.GetBGM(LevelManager.CurLevelInfo.bgmType));

        isOnGame = true;
        StartCoroutine(IStartSession());

        MyUIController.main.CheckLevelBoundary();
    }

    /// <summary>
    /// At the last index it shows "MoreLevels" instead of starting a session.
    /// </summary>
    public void NextLevel()
    {
        if (LevelManager.main.CurLevelTypeLevelCount() - 1 <= curLevel)
        {
            UIAssistant.main.ShowPage("MoreLevels");
            return;
        }
        curLevel += 1;
        StartSession(curLevel);
    }

    public void PlayerLifeLost(int currentLives)
    {
    }

    /// <summary>
    /// Episode levels cost nothing. Other modes need a life or a nonzero "UnlimitedLifesSpan";
    /// without the unlimited span, one life is spent and saved.
    /// </summary>
    private bool ChecFood()
    {
        if (LevelManager.main.curLevelType == LevelType.Episode)
        {
            return true;
        }

        if (ProfileAssistant.main.currentUser[ItemID.life] <= 0 && Reference.Get("UnlimitedLifesSpan") == 0)
        {
            MyGameAssistant.main.ShowStore(StoreItemName.LifeFull);
            return false;
        }

        if (Reference.Get("UnlimitedLifesSpan") == 0)
        {
            ProfileAssistant.main.currentUser[ItemID.life]--;
            ProfileAssistant.main.SaveOnDevice();
        }

        return true;
    }

    /// <summary>
    /// The life check runs first, so a refused restart shows the store and sends no ad or
    /// analytics.
    /// </summary>
    public void RestartGame(bool isLife)
    {
        if (!ChecFood())
            return;

        AdAssistant.main.ShowInterstitialAd(false);

        CustomAnalyticsEvent("RestartGame");

        StartCoroutine(IRestartGame());
    }

    /// <summary>
    /// Waits for page protection and the Field page before StartSession, which stops all coroutines
    /// and resets state.
    /// </summary>
    private IEnumerator IRestartGame()
    {
        while (UIAssistant.ProtectChangePage)
            yield return 0;

        UIAssistant.main.ShowPage("Field");

        while (CPanel.uiAnimation > 0)
            yield return 0;

        StartSession(curLevel);
    }

    public void Continue()
    {
        UIAssistant.main.ShowPage("Field");
    }

    /// <summary>
    /// Coroutines are stopped before Reset so none can change state afterward. Non-episode modes
    /// save their score here.
    /// </summary>
    public void Quit(bool isLife)
    {
        CustomAnalyticsEvent("Quit");

        isPlaySession = false;

        levelTryNum = 0;

        StopAllCoroutines();
        Reset();

        if (LevelManager.main.curLevelType != LevelType.Episode)
        {
            InfinityMode.curMode.SaveScore();
        }

        StartCoroutine(IQuit());
    }

    /// <summary>
    /// Sets the episode pointer back to the level just played and destroys the container and
    /// character. It returns to the level list or the infinity page, and waits for the episode
    /// background check before unfreezing loading.
    /// </summary>
    private IEnumerator IQuit()
    {
        AdAssistant.main.ShowInterstitialAd(false);

        while (UIAssistant.ProtectChangePage)
            yield return 0;

        UIAssistant.main.ShowPage("Loading");

        UIAssistant.main.FreezPanel("Loading", true);

        while (CPanel.uiAnimation > 0)
            yield return 0;

        EpisodeListBtn.SetCurLevel(curLevel);

        MyUIController.main.SetCameraTargetParent(null, Vector3.zero, false);

        MyUIItemPoolManager.main.ReleaseAll();

        minimap.QuitField();

        if (resurrectionMark)
        {
            MySpawnPool.main.RecalMyItem(MyPoolItem.ResurrectionMark, resurrectionMark);
        }

        if (levelContainer)
        {
            Destroy(levelContainer.gameObject);
        }

        if (activeCharacter)
        {
            Destroy(activeCharacter.gameObject);
        }

        if (LevelManager.main.curLevelType == LevelType.Episode)
        {
            UIAssistant.main.ShowPage("LevelListUI");
        }
        else
        {
            UIAssistant.main.ShowPage("InfinityMode");
        }


        while (CPanel.uiAnimation > 0)
            yield return 0;
        if (LevelManager.main.curLevelType == LevelType.Episode)
            yield return StartCoroutine(EpisodeSelection.main.CheckBG());
        System.GC.Collect();
        System.GC.Collect();

        UIAssistant.main.FreezPanel("Loading", false);
        UIAssistant.main.SetPanelVisible("Loading", false, false);

        while (CPanel.uiAnimation > 0)
            yield return 0;
    }

    /// <summary>
    /// The marker spawns at the controller's previous ground. DOMoveY with From starts it at y = 4
    /// and moves it back to its spawned height over 1.5 seconds, while the camera detaches and
    /// looks at that ground. After delayDeathAnim, episode levels offer resurrection when allowed,
    /// else "YouLose"; other modes show "YouWin".
    /// </summary>
    private IEnumerator IPlayerDeath()
    {
        AudioAssistant.Shot("Start");
        MyUIController.main.JoysticVisible(false);

        gameOverTextFx.GameObject.SetActive(true);
        gameOverTextFx.AnimationManager.PlayAnimation();

        resurrectionMark = MySpawnPool.main.GetMyItem(MyPoolItem.ResurrectionMark, pCtrl.previousGround.mTrans, Vector3.zero);
        resurrectionMark.DOMoveY(4f, 1.5f).From();

        MyUIController.main.SetCameraTargetParent(null, pCtrl.previousGround.mTrans.position, false);

        yield return new WaitForSeconds(delayDeathAnim);

        if (LevelManager.main.curLevelType == LevelType.Episode)
        {
            if (pCtrl.CanResurrection() && !LevelManager.CurLevelInfo.ProtectResurrectionLevel)
            {
                UIAssistant.main.ShowPage("Resurrection");
            }
            else
            {
                UIAssistant.main.ShowPage("YouLose");
            }
        }
        else
        {
            UIAssistant.main.ShowPage("YouWin");
        }
    }

    /// <summary>
    /// Ignored after a win. Setting timeWait pauses the time countdown while the death sequence
    /// plays.
    /// </summary>
    public void PlayerDead()
    {
        if (reachedTheTarget)
            return;

        timeWait = true;
        startGame = false;

        CustomAnalyticsEvent("PlayerDead");

        StartCoroutine(IPlayerDeath());
    }

    /// <summary>
    /// For curLevel 3, sessionTime 35 and levelTryNum 2, a "Quit" event name ends in "-Quit-35-2"
    /// and the Unity name ends in "_Quit". Both carry the keys "level:3 SessionTime" and "level:3
    /// TryNum".
    /// </summary>
    private void CustomAnalyticsEvent(string Name)
    {
        string analyticsName = string.Format(
            "{0}-{1}-{2}-{3}-{4}",
            MyGameAssistant.main.primeVersion,
            MyGameAssistant.main.subVersion,
            Name,
            sessionTime,
            levelTryNum
        );

        MyGameAssistant.main.SendAnalytics(analyticsName, new Dictionary<string, object>
        {
            { string.Format("level:{0} SessionTime", curLevel), sessionTime.ToString() },
            { string.Format("level:{0} TryNum", curLevel), levelTryNum.ToString() }
        });
        MyGameAssistant.main.SendUnityAnalytics(
            string.Format(
                "{0}_{1}_{2}",
                MyGameAssistant.main.primeVersion,
                MyGameAssistant.main.subVersion,
                Name
            ),
            new Dictionary<string, object>
            {
                { string.Format("level:{0} SessionTime", curLevel), sessionTime.ToString() },
                { string.Format("level:{0} TryNum", curLevel), levelTryNum.ToString() }
            }
        );
    }

    /// <summary>
    /// Returns false with no effect unless a session is running, input is enabled, the timer is not
    /// paused and the level is not won.
    /// </summary>
    public bool SetShield()
    {
        if (!isPlaySession || !startGame || timeWait || reachedTheTarget)
            return false;
        pCtrl.SetShield();

        CustomAnalyticsEvent("SetShield");

        return true;
    }

    public void Resurrection()
    {
        AchievementManager.main.CheckUseResurrectionCount();

        CustomAnalyticsEvent("Resurrection");

        StartCoroutine(IResurrection());
    }

    /// <summary>
    /// Runs the normal completion path with 999 recorded as the session time.
    /// </summary>
    public bool LevelCompleteBtn()
    {
        sessionTime = 999;
        OnMissionComplete();
        return true;
    }

    /// <summary>
    /// Recalls the death marker, revives the controller, re-attaches the camera and adds both
    /// resurrection bonuses whatever the limitation type, then resumes input and the countdown.
    /// </summary>
    private IEnumerator IResurrection()
    {
        UIAssistant.main.ShowPage("Loading");

        while (CPanel.uiAnimation > 0)
            yield return 0;

        if (resurrectionMark)
        {
            MySpawnPool.main.RecalMyItem(MyPoolItem.ResurrectionMark, resurrectionMark);
        }

        pCtrl.Resurrection();
        MyUIController.main.SetCameraTargetParent(activeCharacter, Vector3.zero, false);

        UIAssistant.main.ShowPage("Field");
        MyUIController.main.JoysticVisible(true);

        timeLeft += Project.main.ResurrectionIncreaseLimitationTime;
        movesCount += Project.main.ResurrectionIncreaseLimitationMove;

        startGame = true;
        timeWait = false;
    }

    public void SetGameVolume(float currentVolume)
    {
        AudioListener.volume = currentVolume;
    }

    /// <summary>
    /// Ignored unless startGame is set and user control is not protected. It drives the
    /// controller's static main rather than pCtrl and recentres the camera target.
    /// </summary>
    public void ForwardStep()
    {
        if (!startGame)
            return;

        if (MyUIController.main.ProtectUserControl)
            return;

        if (WELROZO.WELROZOPlayerController.main)
            WELROZO.WELROZOPlayerController.main.ForwardStep();

        MyUIController.main.ResetCamTargetPos();
    }

    /// <summary>
    /// Same gates and camera reset as ForwardStep.
    /// </summary>
    public void RightStep()
    {
        if (!startGame)
            return;

        if (MyUIController.main.ProtectUserControl)
            return;

        if (WELROZO.WELROZOPlayerController.main)
            WELROZO.WELROZOPlayerController.main.RightStep();

        MyUIController.main.ResetCamTargetPos();
    }

    /// <summary>
    /// Same gates and camera reset as ForwardStep.
    /// </summary>
    public void LeftStep()
    {
        if (!startGame)
            return;

        if (MyUIController.main.ProtectUserControl)
            return;

        if (WELROZO.WELROZOPlayerController.main)
            WELROZO.WELROZOPlayerController.main.LeftStep();

        MyUIController.main.ResetCamTargetPos();
    }

    /// <summary>
    /// Same gates and camera reset as ForwardStep.
    /// </summary>
    public void BackStep()
    {
        if (!startGame)
            return;

        if (MyUIController.main.ProtectUserControl)
            return;

        if (WELROZO.WELROZOPlayerController.main)
            WELROZO.WELROZOPlayerController.main.BackStep();

        MyUIController.main.ResetCamTargetPos();
    }

    /// <summary>
    /// Not gated by startGame, so a continuous move can be cancelled at any time.
    /// </summary>
    public void CancelContinuMove()
    {
        if (WELROZO.WELROZOPlayerController.main)
            WELROZO.WELROZOPlayerController.main.CancelContinuMove();
    }

    /// <summary>
    /// Handler for MyKeyHolder.OnChangeActive. While a hint runs, the button stays disabled; the
    /// hint callback calls this again afterward.
    /// </summary>
    private void SetKeyHolderHint()
    {
        if (isHintProcess)
            return;

        keyHolderHintBtn.interactable = MyKeyHolder.GetDeActiveKeyHolder > 0;
    }

    /// <summary>
    /// Returns at once while a panel animates or page changes are protected. Diamonds are charged
    /// and saved before the hint plays, and the callback restores the button, the joystick and the
    /// back-step state.
    /// </summary>
    public void UseKeyHolderHint()
    {
        while (CPanel.uiAnimation > 0 || UIAssistant.ProtectChangePage)
            return;

        if (ProfileAssistant.main.currentUser[ItemID.diamond] < Project.main.Hint_Cost)
        {
            MyGameAssistant.main.ShowStore(StoreItemName.Diamond_3);
            return;
        }

        if (isHintProcess)
            return;

        isHintProcess = true;

        ProfileAssistant.main.currentUser[ItemID.diamond] -= Project.main.Hint_Cost;
        ProfileAssistant.main.SaveOnDevice();

        UIAssistant.main.ShowPage("Field");

        keyHolderHintBtn.interactable = false;

        MyUIController.main.JoysticVisible(false);

        MovableKey.UseKeyHint(() =>
        {
            isHintProcess = false;
            SetKeyHolderHint();

            MyUIController.main.JoysticVisible(true);

            //用來判斷若可以進行Backstep，則反灰按鈕
            MovableKey.lastMoveKey = null;
        });

        CustomAnalyticsEvent("UseKeyHolderHint");
    }

    /// <summary>
    /// Needs a last moved key and no running hint; the button is disabled only when
    /// SetPreviousGround reports success.
    /// </summary>
    public void BackStepMovableKeyBtn()
    {
        if (isHintProcess || !MovableKey.lastMoveKey)
            return;

        if (MovableKey.SetPreviousGround())
        {
            backStepMovableKeyBtn.interactable = false;
        }
    }

    public void SetInteractableBackStepMovableKeyBtn(bool isInteractable)
    {
        backStepMovableKeyBtn.interactable = isInteractable;
    }

    /// <summary>
    /// On a move-limited level this zero shows "NoMoreMoves" through the setter; a zero timeLeft
    /// ends TimeLimitation at its next check.
    /// </summary>
    [Inspect]
    public void TestLimitationEmpty()
    {
        this.movesCount = 0;
        this.timeLeft = 0;
    }
}
