// One test per job the game offers, driving the example's scenes through the game's own buttons,
// keys and frames.
using System.Linq;
using UnityEngine;
using WELROZO;
using Xunit;

/// <summary>
/// Each test builds its own save folder through the Game base and calls Launch, which resets the
/// game's static fields, so no test depends on the order the tests run in. A second Launch inside
/// one test reopens the game on the same folder, as a restart of the app would.
/// </summary>
public class Jobs : Game
{
    [Fact]
    public void Launch_TermsOnceThenProfileCreatedAndReloaded()
    {
        // With Korean, the terms of use come before any menu. Launch does not wait for a page in
        // that case, and the test expects no UIAssistant until Agree is tapped.
        Launch(SystemLanguage.Korean);
        WaitFor(() => GameObject.Find("TermsOfUse"));
        Wait(1);
        Assert.False(UIAssistant.main);
        Tap("Agree");
        Idle("AdvantureMenu");
        // A new profile is expected to hold 2000 gold and 5 lives. The costs in later tests are
        // counted from these, for example 2000 to 1500 for 500 gold spent.
        Assert.Equal(2000, Saved[ItemID.gold]);
        Assert.Equal(5, Saved[ItemID.life]);
        User[ItemID.gold] = 1234;
        ProfileAssistant.main.SaveOnDevice();

        // The second launch reuses the save folder. The menu must open without the terms again,
        // and the 1234 gold written before must be read back from disk.
        Launch(SystemLanguage.Korean);
        Idle("AdvantureMenu");
        Assert.Equal(1234, User[ItemID.gold]);
        Assert.Equal(200, User[ItemID.diamond]);
    }

    [Fact]
    public void EpisodeList_LockedCurrentClearedAndLastLevel()
    {
        Launch();
        // Episode scores are indexed from 0, so a score of 12 for index 0 belongs to the first
        // button, Level1, whose time label must read 12 sec.
        User.SaveEpisodeScore(0, 12);
        Tap("Play");
        Idle("LevelListUI");
        var b = Enumerable.Range(1, 3).Select(i => GameObject.Find("Level" + i).transform).ToArray();
        Assert.Equal("12 sec.", b[0].Find("time").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(b[0].Find("rewarded").gameObject.activeSelf);
        // With one level cleared, Level2 is the current one and shows a reward of 20, while Level3
        // is still locked.
        Assert.True(b[1].GetComponent<LevelButton>().isCurrent);
        Assert.True(b[1].Find("open").gameObject.activeSelf);
        Assert.Equal("20", b[1].Find("rewardCount").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(b[2].Find("locked").gameObject.activeSelf);
        Tap("EpisodeRight");
        Idle("LevelListUI");
        // Paging right must replace the first page's buttons: Level6 appears and Level1 is gone.
        Assert.True(GameObject.Find("Level6") && !GameObject.Find("Level1"));
        Tap("EpisodeLeft");
        Idle("LevelListUI");
        // PlayLast starts the current level. curLevel is 0-based, so the expected 1 means Level2.
        Tap("PlayLast");
        WaitFor(() => Session.isPlaySession);
        Assert.Equal(1, Session.curLevel);
        // After 15 clears are written during play, quitting and pressing PlayLast again must lead
        // to the MoreLevels page instead of a game.
        Cleared(15);
        Tap("Pause", "Quit");
        Idle("LevelListUI");
        Tap("Home", "Play", "PlayLast");
        Idle("MoreLevels");
        Assert.False(Session.isOnGame);
    }

    [Fact]
    public void EpisodeLevel_WalkCollectClearRewardNext()
    {
        Launch();
        Play(1);
        // Level 1 starts at cell (1, 0), given as (x, z), and one Forward step adds one to z.
        Assert.Equal((1, 0), Cell);
        Tap("Forward");
        Assert.Equal((1, 1), Cell);
        WaitFor(() => Mission(MissionType.Coin) == 1f);
        // The up key moves like a Forward tap. The two steps taken here must pick up the second
        // coin and reach the target, as the mission counts below show.
        Key("up");
        Key("up");
        WaitFor(() => Page == "Reward" && User[ItemID.gold] > 2000 && !UIAssistant.ProtectChangePage);
        Assert.Equal(2f, Mission(MissionType.Coin));
        Assert.Equal(1f, Mission(MissionType.TargetPosition));
        // Clearing level 1 is expected to give 100 gold (2000 to 2100) and 100 player exp, and
        // both must already be saved to disk.
        Assert.Equal(2100, Saved[ItemID.gold]);
        Assert.True(Saved.GetEpisodeScore(0) > 0);
        Assert.Equal(100, Saved[ItemID.playerExp]);
        Tap("RewardBack");
        Idle("YouWin");
        Tap("Next");
        WaitFor(() => Session.isPlaySession);
        Assert.Equal(1, Session.curLevel);
        // TestIncLevelIndex is expected to raise the user level, as GameConsole.UserLevel reads
        // it, from 1 to 2.
        Object.FindObjectOfType<MyTestScript>().TestIncLevelIndex();
        Assert.Equal(2, Level);
    }

    [Fact]
    public void MoveLimit_WarnsStopsAndBuysMoreWithGold()
    {
        Launch();
        Cleared(8);
        // Level 9 allows 4 moves. After three steps the count is 1 and the state shows a warning,
        // and the fourth step opens NoMoreMoves.
        Play(9);
        Assert.Equal(4, Session.movesCount);
        Tap("Right", "Left", "Right");
        Assert.Equal(1, Session.movesCount);
        Assert.Contains("(warning)", GameConsole.State());
        Tap("Left");
        Idle("NoMoreMoves");
        // Calling RightStep directly while no moves are left must not move the player, so the cell
        // is still (0, 0) a second later.
        Session.RightStep();
        Wait(1);
        Assert.Equal((0, 0), Cell);
        // With 499 gold, BuyMore is not paid: it opens the Store and the gold is unchanged. With
        // 2000 gold the saved amount drops to 1500, so the price is 500.
        User[ItemID.gold] = 499;
        Tap("BuyMore");
        Idle("Store");
        Assert.Equal(499, User[ItemID.gold]);
        Tap("PreviousPage");
        Idle("NoMoreMoves");
        User[ItemID.gold] = 2000;
        Tap("BuyMore");
        Idle("Field");
        // The purchase gives a move count of 100, so one more step leaves 99.
        Assert.Equal(100, Session.movesCount);
        Assert.Equal(1500, Saved[ItemID.gold]);
        Assert.DoesNotContain("(warning)", GameConsole.State());
        Tap("Right");
        Assert.Equal((1, 0), Cell);
        Assert.Equal(99, Session.movesCount);
    }

    [Fact]
    public void Death_RevivalPauseAndLoss()
    {
        Launch();
        Cleared(7);
        // Cleared(7) opens the levels needed for the second half of this test. On level 2, two
        // Left steps end on the Resurrection page with 13 moves left.
        Play(2);
        Tap("Left", "Left");
        WaitFor(() => Page == "Resurrection");
        Assert.Equal(13, Session.movesCount);
        // Revive must put the player back at (0, 0) with a shield, with play running, and with 100
        // more moves, so 13 becomes 113.
        Tap("Revive");
        Idle("Field");
        Assert.Equal((0, 0), Cell);
        Assert.True(Session.pCtrl.invincible && Session.startGame);
        Assert.Equal(113, Session.movesCount);
        Do("pause");
        Assert.Equal("Pause", Page);
        Tap("Continue");
        Idle("Field");
        Tap("Pause", "Quit");
        Idle("LevelListUI");
        Tap("EpisodeRight");
        Idle("LevelListUI");
        // Level8 is on the list's next page, which is why EpisodeRight is tapped first. The
        // thrower's collider is taken before play so that its state can be checked after a shot.
        Tap("Level8");
        WaitFor(() => Session.startGame);
        var thrower = Object.FindObjectOfType<EnemyThrower>().GetComponent<BoxCollider>();
        Tap("Right", "Right");
        WaitFor(() => Object.FindObjectsOfType<Bullet>().Any(b => b.gameObject.activeInHierarchy), 10);
        Assert.True(thrower.enabled); // its collider is off only for the line of sight check
        Tap("Right");
        // The third Right step is expected to end in YouLose. LoseRestart must restart the same
        // level, which curLevel 7 confirms (0-based, so Level8), starting from cell (2, 0).
        WaitFor(() => Page == "YouLose");
        Tap("LoseRestart");
        WaitFor(() => Session.startGame);
        Assert.Equal((2, 0), Cell);
        Assert.Equal(7, Session.curLevel);
    }

    [Fact]
    public void LevelObjects_ChestButtonDoorKeysAndKeyHint()
    {
        Launch();
        Cleared(3);
        Play(3);
        var door = GameObject.Find("leaf").GetComponent<BoxCollider>();
        Tap("Left");
        Wait(1);
        // The time read after a second's wait is the baseline. The next Left step must make
        // timeLeft rise, which a clock that only counts down could never do.
        float time = Session.timeLeft;
        Tap("Left");
        WaitFor(() => Session.timeLeft > time, 3); // the time chest adds 2 s
        Tap("Right", "Forward");
        Wait(1);
        Tap("Forward");
        WaitFor(() => Mission(MissionType.Coin) == 2);
        // The door collider is still on after both coins are collected. Only reaching cell (0, 1)
        // by Left, Forward, Left turns it off, one second later.
        Assert.True(door.enabled);
        Tap("Left", "Forward", "Left");
        Assert.Equal((0, 1), Cell);
        Wait(1);
        Assert.False(door.enabled);
        Tap("Right", "Forward", "Forward");
        WaitFor(() => Page == "YouWin");

        Tap("WinQuit");
        Idle("LevelListUI");
        Tap("Level4");
        WaitFor(() => Session.startGame);
        Wait(1);
        // The key with the smallest x is tracked. Its z is expected at 4.5 after these steps and
        // back at 3 after KeyBack.
        var key = MovableKey.lMovableKey.OrderBy(k => k.transform.position.x).First();
        Tap("Left", "Forward", "Forward");
        Wait(1);
        Assert.Equal(4.5f, key.transform.position.z, 2);
        Assert.Equal((1, 1), Cell);
        Tap("KeyBack");
        Wait(1);
        Assert.Equal(3f, key.transform.position.z, 2);
        // KeyHint is expected to cost 50 diamonds (200 to 150) and to place both keys on their
        // holders, which finishes the level.
        Tap("KeyHint");
        Assert.Equal(150, Saved[ItemID.diamond]);
        WaitFor(() => Mission(MissionType.MatchKeyHolder) == 2);
        Assert.True(MovableKey.lMovableKey.All(k => k.isOnKeyHolder));
        WaitFor(() => Page == "Reward");
    }

    [Fact]
    public void LevelObjects_TilesCarryAndTrapsRun()
    {
        Launch();
        Cleared(6);
        Play(5);
        Tap("Forward");
        Assert.Equal((1, 2), Cell); // the up-slide carried it on
        Tap("Right");
        Assert.Equal((3, 2), Cell);
        Tap("Forward");
        Wait(0.5f);
        Assert.Equal((3, 2), Cell); // the turn tile sent it back
        Tap("Pause", "Quit");
        Play(6);
        Tap("Forward");
        WaitFor(() => Cell == (1, 2), 8);  // the moving tile carried it over the gap
        Tap("Forward", "Forward");
        WaitFor(() => Page == "YouWin");
        Tap("WinQuit");
        Play(7);
        var spikes = GameObject.Find("spikes").transform;
        var from = spikes.localPosition;
        // Waiting for an active bullet first shows that the level's traps have started before the
        // spikes are timed.
        WaitFor(() => Object.FindObjectsOfType<Bullet>().Any(b => b.gameObject.activeInHierarchy), 5);
        WaitFor(() => spikes.localPosition != from, 5);
        WaitFor(() => Mathf.Abs(spikes.localPosition.x) >= GameWorld.Tile, 3); // the first leg: one tile
        float end = spikes.localPosition.x;
        WaitFor(() => spikes.localPosition.x != end, 2);
        Wait(1);
        Assert.InRange(Mathf.Abs(spikes.localPosition.x), 0.2f, 1f); // the two-tile leg takes 1.5 s
    }

    [Fact]
    public void InPlayPurchases_ShieldAndLevelClear()
    {
        Launch();
        Play(1);
        // With 299 gold, tapping Shield opens the Store and gives no shield. With 2000 gold the
        // saved amount falls to 1700, so the price is 300.
        User[ItemID.gold] = 299;
        Tap("Shield");
        Idle("Store");
        Assert.False(Session.pCtrl.invincible);
        Tap("PreviousPage");
        Idle("Field");
        User[ItemID.gold] = 2000;
        Tap("Shield");
        Assert.True(Session.pCtrl.invincible);
        Assert.Equal(1700, Saved[ItemID.gold]);
        // The shield must be gone after 5 s of frames.
        Wait(5);
        Assert.False(Session.pCtrl.invincible);
        // ClearLevel is expected to cost 100 diamonds (200 to 100) and to save 999 as the score of
        // level index 0.
        Tap("ClearLevel");
        Assert.Equal(100, User[ItemID.diamond]);
        WaitFor(() => Page == "Reward");
        Assert.Equal(999, Saved.GetEpisodeScore(0));
    }

    [Fact]
    public void EndlessMode_LifeCostPhasesBestScoreGoalReward()
    {
        Launch();
        Tap("Endless");
        Idle("InfinityMode");
        // StartA must take one life, 5 to 4, and save it before the run begins.
        Tap("StartA");
        Assert.Equal(4, Saved[ItemID.life]);
        WaitFor(() => Session.startGame);
        Tap("Left", "Forward", "Forward", "Right", "Right");
        // The five steps are expected to advance the shown phase to 2, and Back then ends the run
        // on a YouWin page.
        WaitFor(() => InfinityModePhaseManager.main.displayPhaseIndex == 2);
        WaitFor(() => Session.startGame);
        Tap("Back");
        WaitFor(() => Page == "YouWin");
        int score = LevelManager.main.GetCurLevelScore();
        Assert.True(score >= 30, "score " + score);
        Tap("WinQuit");
        Idle("InfinityMode");
        // The run's score, at least 30, must become mode A's saved best. RewardA then adds 100
        // gold (2000 to 2100), and its button must then be non-interactable.
        Assert.Equal(score, Saved.GetLevelScore(LevelType.A));
        Tap("RewardA");
        WaitFor(() => !UIAssistant.ProtectChangePage);
        Assert.Equal(2100, Saved[ItemID.gold]);
        Assert.False(GameObject.Find("RewardA").GetComponent<UnityEngine.UI.Button>().interactable);

        // With no lives left, StartB must open the Store and start no game.
        User[ItemID.life] = 0;
        Tap("StartB");
        Idle("Store");
        Assert.False(Session.isOnGame);
    }

    /// <summary>
    /// Child includes inactive objects, because GetComponentsInChildren is called with true, and it
    /// takes the first match by name under the named parent.
    /// </summary>
    static Transform Child(string parent, string name) =>
        GameObject.Find(parent).GetComponentsInChildren<Transform>(true).First(t => t.name == name);
    static UnityEngine.UI.Text Label(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>();
    /// <summary>
    /// Shown is true when any object with that name is active in the hierarchy, so a duplicated
    /// name passes if one copy is shown.
    /// </summary>
    static bool Shown(string name) => EngineHost.AllGameObjects.Any(g => g.name == name && g.activeInHierarchy);

    [Fact]
    public void Characters_BuySelectAbilitiesAndBillingUnpaid()
    {
        Launch();
        Tap("Characters");
        Idle("Characters");
        // Hero4's price reads N/A because the Game base keeps StoreBilling.PaidForTest false.
        // Tapping it must therefore neither buy nor select anything.
        Assert.Equal(3, Child("Hero3", "abilities").childCount);
        Assert.Equal("N/A", Child("Hero4", "price").GetComponent<UnityEngine.UI.Text>().text);
        Tap("BuyHero4");
        Wait(1);
        Assert.Equal(0, Saved[ItemID.chFour]);
        Assert.Equal(ItemID.chOne, PlayerManager.main.selectedCharacterIndex);
        // Hero3 costs 50 diamonds (200 to 150). Hero2 costs 500 gold (2000 to 1500), becomes owned
        // and selected, and its buy button is hidden.
        Tap("BuyHero3");
        Assert.Equal(150, Saved[ItemID.diamond]);
        Tap("BuyHero2");
        Assert.Equal(1500, Saved[ItemID.gold]);
        Assert.Equal(1, Saved[ItemID.chTwo]);
        Assert.Equal(1, Saved[ItemID.selectedcharacter]);
        Assert.False(Shown("BuyHero2"));
        Tap("SelectHero3");
        Assert.Equal(ItemID.chThree, PlayerManager.main.selectedCharacterIndex);
        Tap("SelectHero2", "Home");
        Idle("AdvantureMenu");
        Assert.StartsWith("Hero2", GameObject.Find("SelectedCharacter").transform.GetChild(0).name);
        Cleared(8);
        // With Hero2 selected, level 9's 4 moves grow by 5, so the count is 9.
        Play(9);
        Assert.Equal(4 + 5, Session.movesCount);
    }

    [Fact]
    public void PlayerLevel_ExpFromClearsUnlocksPerks()
    {
        Launch();
        // A new player has no extra moves. One clear is expected to give 100 exp, player level 2
        // at 40 percent, and 5 extra moves as an ability.
        Assert.Equal(0f, PlayerManager.main.GetResultPlayerAbility(PlayerAbilityType.LimitationIncreaseMove));
        Play(1);
        Tap("ClearLevel");
        WaitFor(() => Page == "Reward" && !UIAssistant.ProtectChangePage && User[ItemID.gold] > 2000);
        Assert.Equal(100, PlayerManager.main.playerExp);
        Assert.Equal(2, PlayerManager.main.playerLevel);
        Assert.Equal(40f, PlayerManager.main.curLevelPercent);
        Assert.Equal("2", Label("Level").text);
        Assert.Equal(5f, PlayerManager.main.GetResultPlayerAbility(PlayerAbilityType.LimitationIncreaseMove));
        // Relaunching on the same save must keep the 100 exp. The exp label is read after 2 s on
        // the PlayerInfo page.
        Launch();
        Assert.Equal(100, PlayerManager.main.playerExp);
        Tap("PlayerInfo");
        Idle("PlayerInfo");
        Wait(2);
        Assert.Contains("100", Label("Exp").text);
        Cleared(8);
        Tap("Home");
        Idle("AdvantureMenu");
        // Level 9 again shows 4 + 5 moves, here from the level-2 ability with the starting hero
        // rather than from Hero2.
        Play(9);
        Assert.Equal(4 + 5, Session.movesCount);
    }

    [Fact]
    public void Achievements_ClearAdvancesSeriesAndIsClaimedForDiamonds()
    {
        Launch();
        Assert.False(Shown("RewardWaiting"));
        Play(1);
        // Three Forward steps clear level 1. This must complete the first clear-level achievement
        // but not the second, and count one step in the rMove series.
        Tap("Forward", "Forward", "Forward");
        WaitFor(() => Page == "Reward" && User[ItemID.gold] > 2000 && !UIAssistant.ProtectChangePage);
        var am = AchievementManager.main;
        Assert.True(am.clearLevels[0].GetAchieveComplete() && !am.clearLevels[1].GetAchieveComplete());
        Assert.Equal(1, am.rMove[0].GetCurAchieveNumber());
        Assert.Equal(1, Saved["achieve_clearLevels1complete"]);
        Tap("RewardBack");
        Idle("YouWin");
        Tap("WinQuit");
        Idle("LevelListUI");
        Tap("Home");
        Idle("AdvantureMenu");
        // The RewardWaiting mark must show on the menu after an achievement completes, and must be
        // gone as soon as the Achievement page opens, before any claim.
        Assert.True(Shown("RewardWaiting"));
        Tap("Achievements");
        Idle("Achievement");
        Assert.False(Shown("RewardWaiting"));
        // The claimed diamonds arrive only when the reward process ends. Right after the tap the
        // count is still 200, then 210 is saved, and the claim button is turned off.
        Tap("Claim_clearLevels");
        Assert.Equal(200, User[ItemID.diamond]);
        WaitFor(() => !am.isRewardProcess);
        Assert.Equal(210, Saved[ItemID.diamond]);
        Assert.Equal(1, Saved["achieve_clearLevels1reward"]);
        Assert.False(GameObject.Find("Claim_clearLevels").GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void Store_OpensAtItemIapUnpaidAndSaleOffers()
    {
        Launch();
        Tap("AddLife");
        Idle("Store");
        var list = GameObject.Find("StoreList").GetComponent<UnityEngine.UI.ScrollRect>();
        // Opening the store from AddLife must scroll it to the top, position 1; opening it from
        // AddGold must put it at 7/12.
        Assert.Equal(1f, list.verticalNormalizedPosition, 2);
        Tap("Home", "AddGold");
        Idle("Store");
        Assert.Equal(7 / 12f, list.verticalNormalizedPosition, 3); // the 4th of 8 rows
        Assert.Equal("N/A", Child("BuyDiamond_1", "price").GetComponent<UnityEngine.UI.Text>().text);
        // Billing is unpaid, so the diamond pack shows N/A and buying it leaves the diamonds at
        // 200.
        Tap("BuyDiamond_1");
        Wait(1);
        Assert.Equal(200, Saved[ItemID.diamond]);

        Assert.DoesNotContain(SaleItemManager.main.SaleItemList, x => x.isOnSale); // below level 15
        Cleared(15);
        Launch(page: "SaleItemWindow"); // offers are checked at start
        // After the relaunch, exactly one offer must be on: shown, buyable, and the only active
        // BuySale button. Its timer must read just under 24, 30, 36 or 42 hours.
        var on = SaleItemManager.main.SaleItemList.Where(x => x.isOnSale).ToList();
        Assert.Single(on);
        Assert.True(on[0].gameObject.activeInHierarchy && on[0].purchaseButton.interactable);
        Assert.Matches(@"^(23|29|35|41):59:\d\d$", on[0].transform.Find("time").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(1, EngineHost.AllGameObjects.Count(g => g.name.StartsWith("BuySale") && g.activeInHierarchy));
    }

    [Fact]
    public void Languages_DropdownSwitchesWordsFontsAndIsRemembered()
    {
        Launch();
        Tap("Settings");
        Idle("Settings");
        Assert.Equal("Language", Label("LanguageLabel").text);
        // The pick command selects option 1 of the Language dropdown, which must switch to Korean
        // words and the Korean font at once.
        Do("pick Language 1");
        Assert.Equal(SystemLanguage.Korean, LocalizationAssistant.main.current_language);
        Assert.Equal("언어", Label("LanguageLabel").text);
        Assert.Equal("Korean", Label("LanguageLabel").font.name);
        // The relaunch passes English as the system language, yet Korean must remain, so the
        // picked language is saved and wins over it.
        Launch();
        Assert.Equal(SystemLanguage.Korean, LocalizationAssistant.main.current_language);
        Assert.Equal("Korean", Label("GoldCount").font.name);
    }

    [Fact]
    public void TipsAndHints_ShownUntilConfirmedStepThroughAndOnce()
    {
        Launch();
        Assert.False(Shown("TipArrow"));
        Play(1);
        Assert.True(Shown("ArrowKeyTipText"));
        Assert.Contains("Tap here to move.", GameConsole.Screen());
        // TipOK must hide the arrow-key tip and save that it was seen. The tip text must then stay
        // away after the next step and after a restart.
        Tap("TipOK");
        Assert.False(Shown("ArrowKeyTipText"));
        Assert.Equal(1, Saved["saveKeyTutArrowKey"]);
        Tap("Forward");
        Assert.DoesNotContain("Tap here to move.", GameConsole.Screen());
        // After a step, a 3D hint arrow must be active, and 2.5 s later the first-level hint must
        // be marked done in PlayerPrefs.
        Assert.Contains(EngineHost.AllGameObjects, g => g.name.StartsWith("HintArrow3D") && g.activeInHierarchy);
        Wait(2.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("hint_first_level"));
        Tap("Pause", "Restart");
        WaitFor(() => Session.startGame);
        Wait(1);
        Assert.False(Shown("ArrowKeyTipText"));
        Assert.DoesNotContain("Tap here to move.", GameConsole.Screen());

        // With two levels cleared, the menu's TipArrow must show on return home, and a visit to
        // Settings and back must hide it.
        Cleared(2);
        Tap("Pause", "Quit");
        Idle("LevelListUI");
        Tap("Home");
        Idle("AdvantureMenu");
        Assert.True(Shown("TipArrow"));
        Tap("Settings", "Home");
        Idle("AdvantureMenu");
        Assert.False(Shown("TipArrow"));
    }

    /// <summary>
    /// The i &amp;&amp; test skips items that convert to false, so only live icons with the given
    /// name are counted.
    /// </summary>
    static int Icons(string type) => Session.minimap.Items.Count(i => i && i.Icon && i.Icon.name == "minimap_" + type);

    [Fact]
    public void Minimap_CommonAlwaysOthersByCharacterGoneWhenRemoved()
    {
        Launch();
        Play(1);
        Assert.Equal(1, Icons("MissionPosition"));
        Assert.Equal(2, Icons("Coin"));
        // Turning a coin off and on twice with no frame in between must not leave a second icon
        // for it, so half a second later there are still 2.
        var coin = Object.FindObjectsOfType<MyMinimapItem>().First(m => m.mIconType == MinimapIconType.Coin).gameObject;
        coin.SetActive(false);
        coin.SetActive(true);
        coin.SetActive(false); // hidden again before its icon is made
        coin.SetActive(true);
        Wait(0.5f);
        Assert.Equal(2, Icons("Coin"));
        Tap("Forward");
        WaitFor(() => Mission(MissionType.Coin) == 1);
        Assert.Equal(1, Icons("Coin"));
        Cleared(1);
        Tap("Pause", "Quit");
        Idle("LevelListUI");
        // After quitting, every minimap item must test false, so no icon carries over into the
        // next level.
        Assert.DoesNotContain(Session.minimap.Items, i => i);
        Play(2);
        // Pot icons depend on the character: none with the starting hero, and 4 with chTwo, which
        // also shows no coin icons on level 2.
        Assert.Equal(0, Icons("Pot"));
        Tap("Pause", "Quit");
        Idle("LevelListUI");
        PlayerManager.main.SelectCharacter(ItemID.chTwo);
        Play(2);
        Assert.Equal(4, Icons("Pot"));
        Assert.Equal(0, Icons("Coin"));
    }

    [Fact]
    public void Camera_TourCancelRotateTopViewPanZoomFocus()
    {
        Launch();
        Cleared(6);
        // The tour of level 7 (index 6) is changed before play. A new first step with no target
        // calls PlayerMove, and the old first step gains a kill-enemy check, so each action's runs
        // can be counted.
        var tour = LevelManager.main.GetEpisodeLevelInfo(6).lCamtrack;
        tour.Insert(0, new CamTrackingData { action = new UnityEngine.Events.UnityEvent() }); // a step with no target
        tour[0].action.AddPersistentListener(Session.PlayerMove);
        tour[1].action.AddPersistentListener(AchievementManager.main.CheckKillEnemy);
        var kills = AchievementManager.main.killenemy[1];
        // Play is told not to wait for play, because the tour runs first while startGame is still
        // false.
        Play(7, false);
        WaitFor(() => MyUIController.main.isTracking);
        Assert.False(Session.startGame);
        WaitFor(() => kills.GetCurAchieveNumber() == 1 && Shown("CancelTrack"));
        Tap("CancelTrack");
        Assert.Equal((-1, 1), (Session.movesCount, kills.GetCurAchieveNumber())); // each step's action ran once
        WaitFor(() => Session.startGame);
        Assert.False(MyUIController.main.isTracking);
        Assert.All(Object.FindObjectsOfType<RotateTrap>(), t => Assert.True((bool)GameWorld.Get(t, "isStarted"))); // the tour's switch ran
        Wait(1);
        var ui = MyUIController.main;
        int view = ui.curCamDataIndex;
        Tap("CamRotate");
        // CamRotate steps through four views and wraps around, so from view 3 it goes to 0.
        Assert.Equal((view + 1) % 4, ui.curCamDataIndex);
        Tap("TopView");
        Assert.True((bool)GameWorld.Get(ui, "isTopView"));
        Tap("TopView");
        Assert.False((bool)GameWorld.Get(ui, "isTopView"));
        var cam = (Camera)GameWorld.Get(ui, "mapCamera");
        float fov = cam.fieldOfView;
        // The pinch and drag console commands act as touch gestures. A pinch of -200 must change
        // the field of view, and a drag must move the camera target off zero.
        Do("pinch -200");
        Assert.NotEqual(fov, cam.fieldOfView);
        var target = (Transform)GameWorld.Get(ui, "camTarget");
        Do("drag 300 0");
        Assert.NotEqual(Vector3.zero, target.localPosition);
        Wait(4); // the pan's inertia runs out
        // Once the pan's inertia has run out, ModeBtn must bring the camera target back to zero
        // within a second.
        Tap("ModeBtn");
        Wait(1);
        Assert.Equal(Vector3.zero, target.localPosition);
    }

    [Fact]
    public void Leaderboards_ConnectSubmitRanksFiltersAutoConnect()
    {
        Launch();
        // Mode B's best of 70 is saved before the Endless page opens. SubmitScores stays off until
        // Connect succeeds, and a successful connect saves GoogleAutoConnect as 1.
        User.SaveCurLevelScore(LevelType.B, 70);
        Tap("Endless");
        Idle("InfinityMode");
        var submit = GameObject.Find("SubmitScores").GetComponent<UnityEngine.UI.Button>();
        Assert.False(submit.interactable);
        Tap("Connect");
        Wait(0.5f);
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
        Assert.True(submit.interactable);
        Assert.Equal(1, Saved["GoogleAutoConnect"]);
        Tap("SelectB", "SubmitScores");
        Wait(1);
        Assert.NotNull(GooglePlayManager.Instance.GetLeaderBoard("board_B"));
        // After submitting, the first rank row and mode B's world rank must both show the 70 as
        // first.
        Assert.Contains("70", Child("Rank1", "text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.StartsWith("World Rank:No.1", Child("ModeB", "Rank").GetComponent<UnityEngine.UI.Text>().text);
        // The toggle Week command must switch the leaderboard time span that is shown.
        Do("toggle Week");
        Assert.Equal(GPBoardTimeSpan.WEEK, LevelModeManager.displayTime);
        Tap("OpenLeaderboard");
        Assert.Contains("board_B", GooglePlayManager.Instance.ShownLeaderBoards);

        // On relaunch, the saved auto-connect flag must connect again without a tap. Tapping
        // Connect then disconnects and saves 0.
        Launch();
        Tap("Endless");
        Idle("InfinityMode");
        Wait(0.5f);
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
        Tap("Connect");
        Assert.NotEqual(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
        Assert.Equal(0, Saved["GoogleAutoConnect"]);
        int shown = GooglePlayManager.Instance.ShownLeaderBoards.Count;
        LevelModeManager.main.OpenLeaderboadUI(); // connects first, then shows the board
        Wait(0.5f);
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
        Assert.Equal(shown + 1, GooglePlayManager.Instance.ShownLeaderBoards.Count);
    }

    [Fact]
    public void CloudSave_SaveListLoadAndResolveByNewer()
    {
        Launch();
        Tap("Settings");
        Idle("Settings");
        // Messages are counted first, so the save-result message is found at that index.
        int messages = AndroidMessage.Shown.Count;
        Tap("CloudSave");
        Wait(1);
        var snaps = GooglePlaySavedGamesManager.Instance.Snapshots;
        Assert.Single(snaps);
        // If the snapshot description is null, the snapshot's string data is searched instead.
        Assert.Contains("Gold 2000", snaps.Values.First().meta.Description ?? snaps.Values.First().stringData);
        Assert.Equal("Game Save Result", AndroidMessage.Shown[messages].Title);
        User[ItemID.gold] = 5;
        // Load must ask first. The gold set to 5 returns to the saved 2000 only after the dialog
        // is confirmed.
        Tap("CloudLoad");
        Wait(0.2f);
        Assert.Equal("Load Snapshot?", AndroidDialog.Pending.Title);
        Do("dialog yes");
        Wait(0.5f);
        Assert.Equal(2000, User[ItemID.gold]);
        Assert.Equal(2000, Saved[ItemID.gold]);

        var older = snaps.Values.First();
        User[ItemID.gold] = 7;
        // The newer snapshot is built holding 7 gold, and then the live gold is set to 1. A saved
        // 7 after the conflict can only come from loading that snapshot, and the timestamp one
        // higher is what makes it the newer one.
        var newer = new GP_Snapshot { bytes = System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(new GoogleSaveData { cUser = User, sData = ServiceAssistant.main.sData })) };
        newer.meta.Title = older.meta.Title;
        newer.meta.LastModifiedTimestamp = older.meta.LastModifiedTimestamp + 1;
        User[ItemID.gold] = 1;
        GooglePlaySavedGamesManager.ActionConflict(new GP_SnapshotConflict(older, newer));
        Wait(0.5f);
        Assert.Equal(7, Saved[ItemID.gold]);
        // Resolving the conflict must also store the newer snapshot under the shared title in
        // place of the older one.
        Assert.Same(newer, snaps[older.meta.Title]);
    }

    [Fact]
    public void SharingAndLinks()
    {
        Launch();
        Tap("Settings");
        Idle("Settings");
        int n = AndroidSocialGate.Shared.Count;
        // Four taps must add only two shares: the game link, then the screenshot with an image.
        // Channel's link is checked through lastOpenedURL instead.
        Tap("ShareGame", "ShareScreenshot", "Review", "Channel");
        Assert.Equal(n + 2, AndroidSocialGate.Shared.Count);
        Assert.Contains("play.google.com", AndroidSocialGate.Shared[n].Message);
        Assert.NotNull(AndroidSocialGate.Shared[n + 1].Image);
        Assert.EndsWith("details?id=com.example.tilepuzzle", AndroidSocialGate.Shared[n + 1].Message);
        Assert.Contains("youtube.com", Application.lastOpenedURL);
        User.SaveCurLevelScore(LevelType.C, 42);
        Tap("Home", "Endless");
        Idle("InfinityMode");
        Tap("ShareC");
        // The mode C share text must carry its saved best, 42.
        Assert.Contains("C Mode  Best Score : 42", AndroidSocialGate.Shared.Last().Message);
        Play1AndWin();
        Tap("ShareScore");
        // The score share after winning must name episode level index 0, meaning Level1, and its
        // saved clear time.
        Assert.Contains("Episode Level:0 Clear Time:" + Saved.GetEpisodeScore(0), AndroidSocialGate.Shared.Last().Message);
    }

    void Play1AndWin()
    {
        // The helper goes home, marks one level cleared before the list is shown, and wins Level1
        // with three Forward steps, as in the achievement test.
        Tap("Home");
        Idle("AdvantureMenu");
        Cleared(1);
        Play(1);
        Tap("Forward", "Forward", "Forward");
        WaitFor(() => Page == "YouWin");
    }

    [Fact]
    public void AdsAndAnalytics_ByProjectRulesAndSessionEvents()
    {
        Launch();
        var shown = UnityEngine.Advertisements.Advertisement.shown;
        int ads = shown.Count, events = SA.AndroidNative.Firebase.Analytics.Events.Count;
        Play1AndWin();
        // Play1AndWin stays below the ad level, so no ad may show, but a success event must still
        // be logged.
        Assert.Equal(ads, shown.Count); // below startAdLevel
        Assert.Contains(SA.AndroidNative.Firebase.Analytics.Events.Skip(events), e => e.Key.Contains("-Success-"));
        Cleared(6);
        var expected = new[] { 0, 0, 1, 1 }; // two requests skipped, then shown, then too soon
        // The loop runs twice, for i = 0 and i = 2. It reads expected[i] after a restart and
        // expected[i + 1] after a win, giving 0 and 0, then 1 and 1, so exactly one ad shows, on
        // the second restart.
        for (int i = 0; i < 4; i += 2)
        {
            Tap("WinRestart");
            Assert.Equal(expected[i], shown.Count - ads);
            WaitFor(() => Session.startGame);
            Tap("Pause");
            // A banner must show while the game is paused and must hide when play continues.
            Assert.True(UnityEngine.Advertisements.Advertisement.Banner.isShown);
            Tap("Continue");
            Assert.False(UnityEngine.Advertisements.Advertisement.Banner.isShown);
            Tap("Forward", "Forward", "Forward");
            WaitFor(() => Page == "YouWin");
            Assert.Equal(expected[i + 1], shown.Count - ads);
        }
        Assert.Contains(SA.AndroidNative.Firebase.Analytics.Events.Skip(events), e => e.Key.Contains("-RestartGame-"));
    }
}
