// The rules and branches the jobs rest on, related cases grouped per class.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WELROZO;
using Xunit;

/// <summary>
/// Each fact drives the game through helpers inherited from Game, such as Launch, Tap, Idle, Wait,
/// Cleared and Play, and checks the live User profile against the stored Saved one.
/// </summary>
public class Rules : Game
{
    /// <summary>
    /// Reads a member by name through GameWorld.Get and casts it to T; a mismatched T throws
    /// InvalidCastException at the cast.
    /// </summary>
    static T Field<T>(object o, string name) => (T)GameWorld.Get(o, name);
    /// <summary>
    /// isWarning is a private static field, so it is read through reflection with a null target; if
    /// the field were renamed, GetField would return null and this property would throw.
    /// </summary>
    static bool Warning => (bool)typeof(LimitationDisplay).GetField("isWarning", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);

    [Fact]
    public void LevelManager_CountsMissionsByKindAndCompletesEpisodesWhileAllMet()
    {
        Launch();
        var lm = LevelManager.main;
        int done = 0;
        // Counts how many times the completion callback fires, so later asserts can tell exactly
        // when all missions were met.
        lm.OnMissionComplete = () => done++;
        lm.SetlevelType(LevelType.Episode);
        lm.LoadLevel(0);
        // Comparing the key array also checks the order: level 0 lists its target mission before
        // its coin mission.
        Assert.Equal(new[] { MissionType.TargetPosition, MissionType.Coin }, lm.GetMissionCount().Keys.ToArray());
        lm.SetMissionNum(MissionType.Coin, 1);
        Assert.Equal(0f, lm.GetSessionMissionNum(MissionType.Coin)); // outside a play session
        Session.isPlaySession = true;
        // Inside a session, coin counts add up: 1.7 then 1 gives 2.7, which is compared to three
        // decimals because the float sum is not exact.
        lm.SetMissionNum(MissionType.Coin, 1.7f);
        lm.SetMissionNum(MissionType.Coin, 1);
        // Diamond is not a mission of this level, so its session count stays at zero.
        lm.SetMissionNum(MissionType.Diamond, 5);
        Assert.Equal(2.7f, lm.GetSessionMissionNum(MissionType.Coin), 3);
        Assert.Equal(0f, lm.GetSessionMissionNum(MissionType.Diamond));
        Assert.Equal(0, done);
        // With the target reached (1 of 1) and 2.7 coins against a goal of 2, every mission is met
        // and one completion fires.
        lm.SetMissionNum(MissionType.TargetPosition, 1);
        Assert.Equal(1, done);
        // Adding zero coins still fires a second completion, because all missions remain met after
        // each update.
        lm.SetMissionNum(MissionType.Coin, 0);
        Assert.Equal(2, done);
        Assert.Equal(30, lm.GetCurLevelScore()); // (1 + 2) * 10, each count truncated

        // Loading index 99, which has no level, leaves the session counts unchanged.
        lm.LoadLevel(99);
        Assert.Equal(2.7f, lm.GetSessionMissionNum(MissionType.Coin), 3);
        lm.LoadLevel(3);
        // The count ends at 1 after setting 2 and then 1, not at 3, so this kind of mission does
        // not accumulate the way coins do.
        lm.SetMissionNum(MissionType.MatchKeyHolder, 2);
        lm.SetMissionNum(MissionType.MatchKeyHolder, 1);
        Assert.Equal(1f, lm.GetSessionMissionNum(MissionType.MatchKeyHolder));
        Assert.Equal(3, done);

        // In mode A the completion callback does not fire (done stays 3), and the score is 5 coins
        // times 10, or 50.
        lm.SetlevelType(LevelType.A);
        lm.LoadLevel(0);
        lm.SetMissionNum(MissionType.Coin, 5);
        Assert.Equal(3, done);
        Assert.Equal(50, lm.GetCurLevelScore());

        // With two folders listed, LoadLevel with no index gathers levels from both, and numbering
        // restarts in each folder: entry 15 is the first level of the second folder, numbered 0
        // there.
        lm.levelPaths[LevelType.Episode].paths = new[] { GameWorld.EpisodePath, "Levels/B" };
        lm.LoadLevel();
        Assert.Equal(16, lm.EpisodeLevelCount());
        Assert.Equal("ModeB", lm.GetEpisodeLevelInfo(15).name);
        Assert.Equal(0, lm.GetEpisodeLevelInfo(15).levelIndex);

        var info = lm.GetEpisodeLevelInfo(0);
        info.lMissions.Clear();
        info.CheckMissionCount(); // the inspector button counts the level's targets and coins
        // One target and two coins, matching the mission kinds that level 0 reported earlier.
        Assert.Equal(new[] { (MissionType.TargetPosition, 1f), (MissionType.Coin, 2f) }, info.lMissions.Select(m => (m.Key, m.Value)).ToArray());
    }

    [Fact]
    public void SessionManager_MoveLimitBudgetWarningZeroAndNoLimitOutsideSession()
    {
        Launch();
        PlayerManager.main.lPlayerAbility[0].abilityAmount = 2.5f;
        // Gaining 100 experience unlocks the 2.5 move ability set just before, which then feeds
        // the move budget below.
        PlayerManager.main.IncreaseExp(100);
        PlayerManager.main.SelectCharacter(ItemID.chTwo);
        Cleared(3);
        Play(4);
        Assert.Equal(47, Session.movesCount); // 40 + 5 + 2.5, truncated
        // The warning turns on at 30 moves and off again at 31, in both directions.
        Session.movesCount = 31;
        Assert.False(Warning);
        Session.movesCount = 30;
        Assert.True(Warning);
        Session.movesCount = 31;
        Assert.False(Warning);
        // Running out of moves stops the game and shows the NoMoreMoves page.
        Session.movesCount = 0;
        Assert.Equal("NoMoreMoves", Page);
        Assert.False(Session.startGame);
        Idle("NoMoreMoves");

        // After quitting, moves no longer matter; setting them to zero leaves the level list on
        // screen.
        Session.Quit(false);
        Idle("LevelListUI");
        Session.movesCount = 0; // no limit outside a session
        Assert.Equal("LevelListUI", Page);
    }

    [Fact]
    public void SessionManager_TimeLimitTicksWarnsExpiresAndSessionRange()
    {
        Launch();
        Cleared(3);
        Play(3);
        // After two seconds of play the timer has fallen by about two; the range allows one second
        // of slack either way.
        float t = Session.timeLeft;
        Wait(2);
        Assert.InRange(Session.timeLeft, t - 3, t - 1);
        Assert.False(Warning);
        // Starting from 21, about two seconds of ticking takes the time across the warning
        // threshold.
        Session.timeLeft = 21;
        Wait(2.1f);
        Assert.True(Warning);
        // The timer stops at zero rather than going negative, and the NoMoreMoves page may take up
        // to two seconds to appear.
        Session.timeLeft = 1;
        Wait(1.1f);
        Assert.Equal(0f, Session.timeLeft);
        WaitFor(() => Page == "NoMoreMoves", 2);
        Assert.False(Session.startGame);
        // Buying more time with 600 gold costs 500, which leaves 100 in the stored profile, and
        // play resumes on the Field page.
        User[ItemID.gold] = 600;
        Tap("BuyMore");
        Idle("Field");
        Assert.Equal(100, Saved[ItemID.gold]);
        Wait(2);
        // The range fits a timer set near 100 seconds by the purchase, less the two seconds
        // waited; the warning is off again.
        Assert.InRange(Session.timeLeft, 97, 99);
        Assert.False(Warning);

        // Index 14 is the last level, so NextLevel shows MoreLevels instead of loading another
        // level.
        Session.curLevel = 14;
        Session.NextLevel();
        Assert.Equal("MoreLevels", Page);
        Session.Quit(false);
        Idle("LevelListUI");
        // Starting a session at index 15, past the last level, does not start a game.
        Session.StartSession(15);
        Assert.False(Session.isOnGame);
    }

    [Fact]
    public void CurrentUser_LevelScoresAndRoundTrips()
    {
        // A fresh user with no scores is level 1.
        var u = new CurrentUser();
        Assert.Equal(1, GameConsole.UserLevel(u));
        // A score of zero does not count as cleared, so the level stays at 1.
        u.SaveEpisodeScore(4, 0);
        Assert.Equal(1, GameConsole.UserLevel(u));
        // User level is the highest index holding a positive score plus one: index 2 scores 5,
        // giving 3, while the zero at index 6 is ignored.
        u.score[2] = 5;
        u.score[6] = 0;
        Assert.Equal(3, GameConsole.UserLevel(u));
        // Saving keeps the better score: 4 does not replace 5, but 9 does.
        u.SaveEpisodeScore(2, 4);
        Assert.Equal(5, u.GetEpisodeScore(2));
        u.SaveEpisodeScore(2, 9);
        Assert.Equal(9, u.GetEpisodeScore(2));

        Launch();
        // A fixed date is used so the round trip through the device save can be compared exactly.
        var next = new DateTime(2030, 1, 2, 3, 4, 5);
        User.next_life_time = next;
        // This unlimited-lives span ended a minute ago.
        User.unlimited_lifes = DateTime.UtcNow.AddMinutes(-1);
        User.SaveEpisodeScore(3, 12);
        ProfileAssistant.main.SaveOnDevice();
        var saved = Saved;
        Assert.Equal(next, saved.next_life_time);
        Assert.Null(saved.unlimited_lifes); // an ended span is dropped on load
        // The score of 12 saved at index 3 gives level 4 after loading.
        Assert.Equal(4, GameConsole.UserLevel(saved));
        // A span that is still running survives the save and load.
        User.unlimited_lifes = DateTime.UtcNow.AddHours(1);
        ProfileAssistant.main.SaveOnDevice();
        Assert.NotNull(Saved.unlimited_lifes);
    }

    [Fact]
    public void PlayerManager_ExpSetsLevelPercentAndUnlocksPerksOnce()
    {
        Launch();
        var pm = PlayerManager.main;
        // Setting experience updates the level, the progress percent and the stored profile value
        // all at once.
        pm.playerExp = 150;
        Assert.Equal((2, 60f), (pm.playerLevel, pm.curLevelPercent));
        Assert.Equal(150, User[ItemID.playerExp]);
        pm.playerExp = 0;
        Assert.Equal((1, 0f), (pm.playerLevel, pm.curLevelPercent));
        // 99 experience is still level 1.
        pm.playerExp = 99;
        Assert.Equal(1, pm.playerLevel);
        pm.playerExp = 4000;
        Assert.Equal((10, 100f), (pm.playerLevel, pm.curLevelPercent)); // past the last threshold
        pm.playerExp = 3999;
        // 3999 is also level 10, so the last threshold lies below 4000.
        Assert.Equal(10, pm.playerLevel);

        pm.playerExp = 0;
        Assert.Equal(0f, pm.GetResultPlayerAbility(PlayerAbilityType.LimitationIncreaseMove));
        // Retyping the second ability makes it feed the same total as the move bonus.
        pm.lPlayerAbility[1].paType = PlayerAbilityType.LimitationIncreaseMove;
        pm.IncreaseExp(100);
        Assert.Equal(5f, pm.GetResultPlayerAbility(PlayerAbilityType.LimitationIncreaseMove));
        // Gaining no experience unlocks nothing new, so the total stays at 5.
        pm.IncreaseExp(0);
        Assert.Equal(5f, pm.GetResultPlayerAbility(PlayerAbilityType.LimitationIncreaseMove));
        pm.IncreaseExp(100);
        Assert.Equal(20f, pm.GetResultPlayerAbility(PlayerAbilityType.LimitationIncreaseMove)); // same type adds up
        // Dropping experience back to zero keeps the perks already unlocked, so the total stays at
        // 20.
        pm.playerExp = 0;
        pm.IncreaseExp(0);
        Assert.Equal(20f, pm.GetResultPlayerAbility(PlayerAbilityType.LimitationIncreaseMove));
        Assert.Equal(0f, pm.GetResultPlayerAbility(PlayerAbilityType.IncreaseHeart));

        MyCharacterInfo changed = null;
        PlayerManager.OnChangeCharacter += c => changed = c;
        // gold is not a character, so selecting it changes nothing and raises no event.
        pm.SelectCharacter(ItemID.gold);
        Assert.Null(changed);
        pm.SelectCharacter(ItemID.chThree);
        // Selecting a real character updates the manager, the stored selection and the event
        // argument together.
        Assert.Equal((ItemID.chThree, 2, ItemID.chThree), (pm.selectedCharacterIndex, User[ItemID.selectedcharacter], changed.itemID));
        Assert.False(pm.CheckOpenCharacter(ItemID.chTwo));
        // A character counts as open once the profile holds exactly 1 of it.
        User[ItemID.chTwo] = 1;
        Assert.True(pm.CheckOpenCharacter(ItemID.chTwo));
        // gold is never an open character, whatever its count.
        User[ItemID.gold] = 5;
        Assert.False(pm.CheckOpenCharacter(ItemID.gold));
        Assert.StartsWith("Hero1", pm.GetCharacter(9, null, Vector3.one, Vector3.zero, Quaternion.identity).name);
    }

    /// <summary>
    /// Searches inactive children too; First throws if no child has the name.
    /// </summary>
    static Transform Child(string parent, string name) =>
        GameObject.Find(parent).GetComponentsInChildren<Transform>(true).First(t => t.name == name);
    /// <summary>
    /// Reads the private field holding the single achievement whose reward is waiting to be
    /// claimed.
    /// </summary>
    static AAchieveInfo Pending => Field<AAchieveInfo>(AchievementManager.main, "waitRewardAchieve");

    [Fact]
    public void AchievementManager_SeriesCountTheirRulesAndKeepOnePendingReward()
    {
        Launch();
        var am = AchievementManager.main;
        am.CheckClearTime(0, 50);
        Assert.Equal(1, am.rCleartime[1].GetCurAchieveNumber()); // no stored time yet
        // These stored scores are what the later clear-time checks are compared against.
        User.SaveEpisodeScore(1, 75);
        User.SaveEpisodeScore(2, 40);
        am.CheckClearTime(1, 50);
        am.CheckClearTime(2, 50);
        am.CheckClearTime(1, 61);
        // Of the three checks against stored times, one more is counted, bringing the series to 2.
        Assert.Equal(2, am.rCleartime[1].GetCurAchieveNumber());
        Assert.True(am.rCleartime[0].GetAchieveComplete());
        Assert.Equal(1, am.rCleartime[0].GetCurAchieveNumber()); // clamped to its target
        // The completed entry becomes the pending reward.
        Assert.Same(am.rCleartime[0], Pending);

        // The move-count rule takes 100 but not 101, so its limit is inclusive.
        am.CheckClearMoveCount(101);
        Assert.Equal(0, am.rMove[1].GetCurAchieveNumber());
        am.CheckClearMoveCount(100);
        Assert.Equal(1, am.rMove[1].GetCurAchieveNumber());
        // Gold entries read the current balance on refresh; the first reports 2000 with 2500 in
        // hand, capped at its target.
        User[ItemID.gold] = 2500;
        ItemCounter.RefreshAll();
        Assert.Equal((2000, 2500), (am.collectGold[0].GetCurAchieveNumber(), am.collectGold[1].GetCurAchieveNumber()));
        // Mode B scores add up, 30 + 30 = 60, while episode scores do not feed mode A's series.
        am.CheckCumulativeScore(LevelType.B, 30);
        am.CheckCumulativeScore(LevelType.B, 30);
        am.CheckCumulativeScore(LevelType.Episode, 500);
        Assert.Equal(60, am.BModeCumulative_score[1].GetCurAchieveNumber());
        Assert.Equal(0, am.AModeCumulative_score[1].GetCurAchieveNumber());
        for (int i = 0; i < 6; i++) am.CheckKillEnemy();
        Assert.Equal(5, am.killenemy[1].GetCurAchieveNumber()); // a complete series stops counting
        Assert.Same(am.killenemy[0], Pending); // the latest series' entry replaced it: only one is kept
        // The completion is written to the stored profile under its own key.
        Assert.Equal(1, Saved["achieve_killenemy5complete"]);
        Assert.True(GameObject.Find("RewardWaiting"));

        Assert.False(am.resurrection[0].GetAchieveComplete());
        // Marking a reward done on an entry that was never completed does not start reward
        // processing.
        am.resurrection[0].SetRewardComplete();
        Assert.False(am.isRewardProcess);

        // Relaunching restores the pending reward from saved data and shows its indicator again.
        Launch();
        Assert.NotNull(Pending);
        Assert.True(GameObject.Find("RewardWaiting"));
        // Opening the Achievements page clears the pending reward and hides the indicator.
        Tap("Achievements");
        Idle("Achievement");
        Assert.Null(Pending);
        Assert.False(GameObject.Find("RewardWaiting"));
    }

    [Fact]
    public void InfinityMode_GoalsOfferedInTurnOnceAndBestOnlyWhenHigher()
    {
        Launch();
        // Mode A has a best of 150, and its first goal is already marked as rewarded, so the next
        // goal, index 1, is offered.
        User.SaveCurLevelScore(LevelType.A, 150);
        User["A0_IsRewarded"] = 1;
        Tap("Endless");
        Idle("InfinityMode");
        var a = GameObject.Find("ModeA").GetComponent<InfinityMode>();
        var reward = GameObject.Find("RewardA").GetComponent<Button>();
        Assert.Equal(1, a.rewardItemIndex);
        // Claiming raises diamonds to 205, leaves no further goal offered (-1) and disables the
        // button.
        Tap("RewardA");
        WaitFor(() => !UIAssistant.ProtectChangePage);
        Assert.Equal((205, -1, false), (Saved[ItemID.diamond], a.rewardItemIndex, reward.interactable));
        // Calling the handler of the disabled button directly grants nothing: gold stays at its
        // starting 2000.
        reward.onClick.Invoke();
        Assert.Equal(2000, User[ItemID.gold]);
        Assert.Equal(-1, GameObject.Find("ModeB").GetComponent<InfinityMode>().rewardItemIndex);
        // Goals are offered in turn: with the second goal flagged but the first not, mode B offers
        // goal 0.
        User["B1_IsRewarded"] = 1;
        User.SaveCurLevelScore(LevelType.B, 100);
        Tap("Home", "Endless");
        Idle("InfinityMode");
        Assert.Equal(0, GameObject.Find("ModeB").GetComponent<InfinityMode>().rewardItemIndex);

        var lm = LevelManager.main;
        lm.SetlevelType(LevelType.C);
        lm.LoadLevel(0);
        Session.isPlaySession = true;
        // Seven coins in mode C score 70, which becomes the stored best.
        lm.SetMissionNum(MissionType.Coin, 7);
        var c = GameObject.Find("ModeC").GetComponent<InfinityMode>();
        c.SaveScore();
        Assert.Equal(70, Saved.GetLevelScore(LevelType.C));
        lm.LoadLevel(0);
        lm.SetMissionNum(MissionType.Coin, 5);
        // A later run of 50 is kept as the last score, but the best stays 70; the cumulative
        // series adds both, 70 + 50 = 120.
        c.SaveScore();
        Assert.Equal((50, 70), (c.lastScore, Saved.GetLevelScore(LevelType.C)));
        Assert.Equal(120, AchievementManager.main.CModeCumulative_score[1].GetCurAchieveNumber());
        // While page changes are protected, starting mode C does nothing: no life is spent and no
        // game begins.
        UIAssistant.ProtectChangePage = true;
        Tap("StartC");
        Assert.Equal(5, User[ItemID.life]);
        Assert.False(Session.isOnGame);
        UIAssistant.ProtectChangePage = false;
        User.unlimited_lifes = DateTime.UtcNow.AddHours(1);
        User[ItemID.life] = 0;
        Tap("StartC");
        Assert.True(Session.isOnGame);
        Assert.Equal(0, Saved[ItemID.life]); // unlimited lives spend none
    }

    /// <summary>
    /// The rows follow one rule: level 1 and any level whose previous level has a positive score
    /// are open; an open level with a score is cleared, one without is current, e.g. "0 7" gives
    /// current, locked, current.
    /// </summary>
    [Theory]
    [InlineData("", "current locked locked")]
    [InlineData("12", "cleared current locked")]
    [InlineData("12 0 5", "cleared current locked")]
    [InlineData("12 7 5", "cleared cleared cleared")]
    [InlineData("0 7", "current locked current")]
    public void LevelButton_LockedCurrentOrClearedFromScores(string scores, string expected)
    {
        Launch();
        // Scores are written to the profile in order, one per level index.
        var s = scores.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        for (int i = 0; i < s.Length; i++) User.score[i] = s[i];
        Tap("Play");
        Idle("LevelListUI");
        string State(int n)
        {
            var b = GameObject.Find("Level" + n);
            bool locked = b.transform.Find("locked").gameObject.activeSelf;
            // The locked and open badges are always in opposite states.
            Assert.NotEqual(locked, b.transform.Find("open").gameObject.activeSelf);
            Assert.False(locked && b.GetComponent<LevelButton>().isCurrent);
            // An open button whose time label differs from the default is treated as cleared.
            return locked ? "locked" : b.GetComponent<LevelButton>().isCurrent ? "current"
                : b.transform.Find("time").GetComponent<Text>().text != "∞ sec." ? "cleared" : "open";
        }
        Assert.Equal(expected, string.Join(" ", Enumerable.Range(1, 3).Select(State)));
        // Tapping the first locked level, if any, must neither start a game nor leave the level
        // list.
        int locked1 = expected.Split(' ').ToList().IndexOf("locked");
        if (locked1 < 0) return;
        Tap("Level" + (locked1 + 1));
        Wait(0.5f);
        Assert.False(Session.isOnGame);
        Assert.Equal("LevelListUI", Page);
    }

    [Fact]
    public void CharacterStoreItem_PaysByConditionOrOpensTheStore()
    {
        Launch();
        Tap("Characters");
        Idle("Characters");
        // With too little gold, the purchase charges nothing, grants nothing and sends the player
        // to the Store.
        User[ItemID.gold] = 499;
        Tap("BuyHero2");
        Idle("Store");
        Assert.Equal((499, 0), (User[ItemID.gold], User[ItemID.chTwo]));
        Tap("Home", "Characters");
        Idle("Characters");
        // The diamond-priced hero behaves the same way when diamonds fall short.
        User[ItemID.diamond] = 49;
        Tap("BuyHero3");
        Idle("Store");
        Assert.Equal((49, 0), (User[ItemID.diamond], User[ItemID.chThree]));
        Tap("Home", "Characters");
        Idle("Characters");
        var mission = GameObject.Find("BuyHero5").GetComponent<Button>(); // earned by clearing level 7
        // The mission-earned hero cannot be bought, and its price label names the level that
        // unlocks it.
        Assert.False(mission.enabled);
        Assert.Contains("7", Child("Hero5", "price").GetComponent<Text>().text);
        User[ItemID.chTwo] = 2; // only exactly 1 counts as owned
        ItemCounter.RefreshAll();
        // The buy button is still present because a count of 2 is not ownership.
        Assert.True(GameObject.Find("BuyHero2"));
        // Selecting a hero that is not owned leaves the first hero selected.
        Tap("SelectHero1", "SelectHero2");
        Assert.Equal(ItemID.chOne, PlayerManager.main.selectedCharacterIndex);
    }

    [Fact]
    public void Billing_PaidPurchaseGrantsItemsAndCharacter()
    {
        Launch();
        Tap("Characters");
        Idle("Characters");
        bool? answer = null;
        var iap = EngineHost.AllGameObjects.First(g => g.name == "BuyDiamond_1").GetComponent<BerryStorePurchaserIAP>();
        // This flag makes billing report success; it is cleared again before the last assert so a
        // failure there cannot leave it set for later tests.
        StoreBilling.PaidForTest = true;
        // A paid diamond package reports true to the callback and stores 250 diamonds.
        BerryStoreAssistant.main.PurchasePackageIAP(iap, b => answer = b);
        Wait(0.2f);
        Assert.Equal((true, 250), (answer, Saved[ItemID.diamond]));
        // The paid hero is bought through the same billing path and stored as owned.
        Tap("BuyHero4");
        Wait(0.2f);
        StoreBilling.PaidForTest = false;
        Assert.Equal(1, Saved[ItemID.chFour]);
    }

    [Fact]
    public void SaleItemManager_OffersFromLevel15UpToThreeOnScheduleAndExpire()
    {
        Launch();
        var sm = SaleItemManager.main;
        // Before level 15 is cleared no sale is offered and nothing is stored.
        Cleared(14);
        Assert.False(sm.CheckItem());
        Assert.Equal("", PlayerPrefs.GetString("SaleItem_OnSaleData"));
        Cleared(15);
        var before = DateTime.Now;
        Assert.True(sm.CheckItem());
        // The stored entry has the form index:binary end time; the end lies 24, 30, 36 or 42 hours
        // ahead, and the next addition is 2880 minutes, or 48 hours, away.
        var data = PlayerPrefs.GetString("SaleItem_OnSaleData").Split(':');
        int index = int.Parse(data[0]);
        double hours = (DateTime.FromBinary(long.Parse(data[1])) - before).TotalHours;
        Assert.Contains(Math.Round(hours), new double[] { 24, 30, 36, 42 });
        Assert.InRange((sm.newSaleAddTime - before).TotalMinutes, 2879.9, 2880.1);
        Assert.True(sm.SaleItemList[index].isOnSale);
        Assert.Equal(1, sm.SaleItemList.Count(x => x.isOnSale));
        sm.CheckItem();
        Assert.Equal(1, sm.SaleItemList.Count(x => x.isOnSale)); // the next add is two days away
        // Forcing the add time into the past three times: two calls fill the list from one to
        // three offers, and the third finds it full.
        for (int i = 0; i < 3; i++)
        {
            sm.newSaleAddTime = DateTime.Now.AddSeconds(-1);
            sm.CheckItem();
        }
        Assert.Equal(3, sm.SaleItemList.Count(x => x.isOnSale));
        Assert.Equal(3, PlayerPrefs.GetString("SaleItem_OnSaleData").Split(';').Length);
        Assert.True(sm.newSaleAddTime < DateTime.Now); // full: nothing added, nothing rescheduled

        Launch();
        // Item 0 ended five seconds ago and item 2 ends in an hour; the add time is pushed an hour
        // ahead so no new offer appears.
        PlayerPrefs.SetString("SaleItem_OnSaleData", "0:" + DateTime.Now.AddSeconds(-5).ToBinary() + ";2:" + DateTime.Now.AddHours(1).ToBinary());
        SaleItemManager.main.newSaleAddTime = DateTime.Now.AddHours(1);
        SaleItemManager.main.CheckItem();
        var list = SaleItemManager.main.SaleItemList;
        // The expired offer is switched off and dropped from the stored string, while the running
        // one shows its remaining time.
        Assert.Equal((false, false, true), (list[0].isOnSale, list[1].isOnSale, list[2].isOnSale));
        Assert.StartsWith("00:59:", list[2].transform.Find("time").GetComponent<Text>().text);
        Assert.StartsWith("2:", PlayerPrefs.GetString("SaleItem_OnSaleData"));
    }

    [Fact]
    public void UIAssistant_PagesHistoryFreezeAndProtection()
    {
        Launch();
        var ui = UIAssistant.main;
        var shown = new System.Collections.Generic.List<string>();
        UIAssistant.onShowPage += shown.Add;
        bool Visible(string panel) => ui.panels.First(p => p.name == panel).gameObject.activeSelf;
        // The top bar stays visible beside the Settings page while the previous page is hidden.
        ui.ShowPage("Store");
        ui.ShowPage("Settings");
        Idle("Settings");
        Assert.True(Visible("TopBar") && Visible("Settings") && !Visible("Store") && !Visible("AdvantureMenu"));
        // An unknown page name is ignored.
        ui.ShowPage("NoSuchPage");
        Assert.Equal("Settings", Page);
        // Protection blocks both opening a page and going back.
        UIAssistant.ProtectChangePage = true;
        ui.ShowPage("Characters");
        ui.ShowPreviousPage();
        Assert.Equal("Settings", Page);
        UIAssistant.ProtectChangePage = false;
        // Going back walks the history in reverse: Settings, then Store, then the start menu.
        ui.ShowPreviousPage();
        Assert.Equal("Store", Page);
        ui.ShowPreviousPage();
        Assert.Equal("AdvantureMenu", Page);
        // Each actual page change, going back included, raises onShowPage; the blocked and unknown
        // calls do not.
        Assert.Equal(new[] { "Store", "Settings", "Store", "AdvantureMenu" }, shown);
        Idle("AdvantureMenu");

        // A frozen panel and one set visible directly both stay shown across a page change.
        ui.FreezPanel("AdvantureMenu", true);
        ui.SetPanelVisible("cancel track btn", true, true);
        ui.ShowPage("Store");
        Idle("Store");
        Assert.True(Visible("AdvantureMenu") && Visible("Store") && Visible("cancel track btn"));
        // Once unfrozen, the menu panel is hidden by the next page change.
        ui.FreezPanel("AdvantureMenu", false);
        ui.ShowPage("Settings");
        Idle("Settings");
        Assert.False(Visible("AdvantureMenu"));
        // No UI animation is left running.
        Assert.Equal(0, CPanel.uiAnimation);
    }

    [Fact]
    public void DinaLabel_MasksFillFromWordsAndLocalizedKeys()
    {
        Launch();
        var root = GameObject.Find("TopBar").transform;
        // Each {g} in the mask takes the Gold word and {x} takes ExtraLifesCount; the short wait
        // lets the new labels start.
        var gold = GameWorld.Dina(root, "TestGold", "Gold: {g} / {g} {x}", "g", "Gold", "x", "ExtraLifesCount");
        var loc = GameWorld.Loc(root, "TestLoc", "label_youlose");
        Wait(0.05f);
        ItemCounter.RefreshAll();
        Assert.Equal("Gold: 2000 / 2000 0", gold.GetComponent<Text>().text);
        Assert.Equal("You Lose", loc.GetComponent<Text>().text);
        User[ItemID.gold] = 5;
        User[ItemID.life] = 8;
        ItemCounter.RefreshAll();
        // With 8 lives the extra count is 3, the lives above 5.
        Assert.Equal("Gold: 5 / 5 3", gold.GetComponent<Text>().text);
        // Switching language changes both the text and the font of a localized label.
        LocalizationAssistant.main.LearnLanguage(SystemLanguage.Korean);
        ItemCounter.RefreshAll();
        Assert.Equal("패배", loc.GetComponent<Text>().text);
        Assert.Equal("Korean", loc.GetComponent<Text>().font.name);
        LocalizationAssistant.main.LearnLanguage(SystemLanguage.English);
        // Unmasking fills the key's mask with the given argument.
        Assert.Equal("Moves +7", DinaLabel.GetUnMaskedText("ability_BonusMissionMove", new[] { "7" }));

        string W(string w) => DinaLabel.words[w]();
        User[ItemID.life] = 2;
        // 3723.5 seconds is 1 hour, 2 minutes and 3.5 seconds, shown as 01:02:03.
        User.next_life_time = DateTime.UtcNow.AddSeconds(3723.5);
        Assert.Equal("01:02:03", W("NextLifeTimer"));
        // With full lives (5) the next-life timer shows zeros.
        User[ItemID.life] = 5;
        Assert.Equal("00:00:00", W("NextLifeTimer"));
        // 93784.5 seconds is 1 day, 2 hours, 3 minutes and 4.5 seconds, shown with days first.
        User.unlimited_lifes = DateTime.UtcNow.AddSeconds(93784.5);
        Assert.Equal("01:02:03:04", W("UnlimitedLifeTimer"));
        // Level 1 shows the move bonus and level 0 the time bonus.
        Project.main.ResurrectionIncreaseLimitationMove = 7;
        Project.main.ResurrectionIncreaseLimitationTime = 9;
        LevelManager.main.SetlevelType(LevelType.Episode);
        LevelManager.main.LoadLevel(1);
        Assert.Equal("7", W("AddLimitation"));
        LevelManager.main.LoadLevel(0);
        Assert.Equal("9", W("AddLimitation"));
        Assert.Equal("", W("No More Limitation Title"));
        // The level index is shown plus one, so index 4 reads as 5; in mode D the mode letter is
        // shown instead.
        Session.curLevel = 4;
        Assert.Equal("Level\n5", W("CurrentLevel"));
        LevelManager.main.SetlevelType(LevelType.D);
        Assert.Equal("Mode\nD", W("CurrentLevel"));
    }

    [Fact]
    public void MySpawnPool_ReusesFreeItemsGrowsWhenBusyAndDespawnsAll()
    {
        Launch();
        var pool = MySpawnPool.main;
        // The first Portal is still active, so a second request gives a different object.
        var a = pool.GetMyItem(MyPoolItem.Portal, Vector3.one);
        var b = pool.GetMyItem(MyPoolItem.Portal, Vector3.zero);
        Assert.NotSame(a, b);
        Assert.Equal(Vector3.one, a.position);
        var holder = new GameObject("holder").transform;
        // The parented request sets the local position under the given parent.
        var c = pool.GetMyItem(MyPoolItem.KeyMatchEffect, holder, new Vector3(0, 2, 0));
        Assert.Same(holder, c.parent);
        Assert.Equal(new Vector3(0, 2, 0), c.localPosition);
        // Recalling parks the item inactive under the pool, and the next request reuses it.
        pool.RecalMyItem(MyPoolItem.Portal, a);
        Assert.Same(pool.mTrans, a.parent);
        Assert.False(a.gameObject.activeSelf);
        Assert.Same(a, pool.GetMyItem(MyPoolItem.Portal, Vector3.zero));
        holder.gameObject.SetActive(false);
        Assert.NotSame(c, pool.GetMyItem(MyPoolItem.KeyMatchEffect, Vector3.zero)); // still in use while its parent is hidden
        Assert.Same(holder, c.parent);
        // Once the item itself is inactive it is reused and moved to the new parent.
        c.gameObject.SetActive(false);
        var other = new GameObject("other").transform;
        Assert.Same(c, pool.GetMyItem(MyPoolItem.KeyMatchEffect, other, Vector3.zero));
        Assert.Same(other, c.parent);
        // The wait lets Unity finish destroying the object before DespawnAll runs, which still
        // returns the remaining items inactive under the pool.
        UnityEngine.Object.Destroy(b.gameObject);
        Wait(0.05f);
        pool.DespawnAll();
        Assert.True(!a.gameObject.activeSelf && !c.gameObject.activeSelf && a.parent == pool.mTrans && c.parent == pool.mTrans);
        // With its entry removed, a request for that kind returns null.
        pool.items.Remove(MyPoolItem.Portal);
        Assert.Null(pool.GetMyItem(MyPoolItem.Portal, Vector3.zero));

        // Each coin is activated so the next request cannot reuse it.
        var coins = Enumerable.Range(0, 6).Select(i => { var r = pool.GetRewardItem(holder); r.mGo.SetActive(true); return r; }).ToList();
        Assert.Equal(6, coins.Distinct().Count()); // 5 made at start, the 6th added
        Assert.All(coins, r => Assert.Equal(Vector3.one, r.mTrans.localScale));
        Assert.Same(holder, coins[5].mTrans.parent);
        // Despawning a coin parks it under the pool, and the next request gives it back.
        pool.Despawn(coins[2]);
        Assert.Same(pool.mTrans, coins[2].mTrans.parent);
        Assert.Same(coins[2], pool.GetRewardItem(holder));
    }

    /// <summary>
    /// Finds the ground collider at grid cell (x, z) by comparing world positions within 0.1; First
    /// throws if none matches.
    /// </summary>
    static GroundCollider Ground(int x, int z) => Session.curLevelPattern.GetComponentsInChildren<GroundCollider>()
        .First(g => Vector3.Distance(g.mTrans.position, Session.curLevelPattern.transform.TransformPoint(new Vector3(x * GameWorld.Tile, 0, z * GameWorld.Tile))) < 0.1f);
    /// <summary>
    /// Converts a key's world position to a grid cell by rounding each axis.
    /// </summary>
    static (int, int) At(MovableKey k) => (Mathf.RoundToInt(k.transform.position.x / GameWorld.Tile), Mathf.RoundToInt(k.transform.position.z / GameWorld.Tile));

    [Fact]
    public void MovableObjectBase_PushAwayOnDominantAxisClaimingFreeGroundOnly()
    {
        Launch();
        Cleared(3);
        Play(4);
        var keys = MovableKey.lMovableKey.OrderBy(k => k.transform.position.x).ToArray();
        var (k1, k2) = (keys[0], keys[1]);
        // The two keys sit two cells apart on the same row.
        Assert.Equal(((1, 2), (3, 2)), (At(k1), At(k2)));
        Assert.Equal<object>(k1, Ground(1, 2).occupant);
        Tap("Forward");
        k1.Hit(0); // from (2,1) the offsets tie: x wins, away from the player
        Assert.Equal<object>(k1, Ground(0, 2).occupant); // claimed at the start of the move
        Assert.Equal<object>(k1, Ground(1, 2).occupant); // left only past half way
        // After the move the key rests on its new cell and the old tile is free.
        Wait(1);
        Assert.Equal((0, 2), At(k1));
        Assert.False(Ground(1, 2).occupied);
        // The player now stands where the first key started, right beside it on the row.
        Tap("Left", "Forward");
        Assert.Equal((1, 2), Cell);
        k1.Hit(0);
        Wait(1);
        Assert.Equal((0, 2), At(k1)); // no ground past the edge
        Assert.Equal<object>(k1, Ground(0, 2).occupant);
        // The blocked key keeps its exact position rather than drifting.
        Assert.Equal(0f, k1.transform.position.x, 3);
        // The second key is pushed away from the player along the row into the free cell.
        k2.Hit(0);
        Wait(1);
        Assert.Equal((4, 2), At(k2));
        Tap("Back", "Right", "Right", "Right");
        Assert.Equal((4, 1), Cell);
        Ground(4, 3).SetOccupied(Session.pCtrl); // a tile claimed by another mover
        // The push is refused while the target tile is held by another mover.
        k2.Hit(0);
        Wait(1);
        Assert.Equal((4, 2), At(k2));
        // Freed again, the tile is claimed by the key, which moves onto it.
        Ground(4, 3).SetOccupied(null);
        k2.Hit(0);
        Wait(1);
        Assert.Equal((4, 3), At(k2));
        Assert.Equal<object>(k2, Ground(4, 3).occupant);
    }
}
