// The scenes Unity would load: the intro, the main scene (kept by MyDontDestroy: managers, field,
// cameras and the UI pages UIAssistant shows) and the episode background scenes. Fields are set
// as the scene files set them; buttons call the methods the code offers.
using System;
using System.Collections.Generic;
using System.IO;
using Pro3DCamera;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WELROZO;

public static partial class GameWorld
{
    /// <summary>
    /// The array's length sets how many background scenes Setup registers and how many episode
    /// entries BuildMain builds. Index e pairs the scene name EpisodeScenes[e] with
    /// BuildEpisodeBG(e), and the whole array goes to EpisodeSelection as episodeBGScene.
    /// Reordering the names reorders the episodes everywhere together.
    /// </summary>
    public static readonly string[] EpisodeScenes = { "Episode1BG", "Episode2BG", "Episode3BG" };
    /// <summary>
    /// Fixes how many LevelButton objects each episode entry gets, and the global numbering in
    /// their names: episode e, slot i is named "Level" + (e * 5 + i + 1). For example, e = 1, i = 0
    /// gives "Level6".
    /// </summary>
    const int LevelsPerEpisode = 5;

    /// <summary>Resets the engine, registers the assets and scenes; the profile lives in saveDir.</summary>
    public static void Setup(string saveDir, SystemLanguage language = SystemLanguage.English)
    {
        // The engine reset comes first, so the Application values, sprite cache, asset load and
        // scene registrations below are all applied to the fresh state rather than left over from
        // an earlier Setup.
        EngineHost.Reset();
        // Path.GetFullPath resolves a relative saveDir against the current working directory, so
        // the profile location stays fixed even if the working directory changes later.
        Application.persistentDataPath = Path.GetFullPath(saveDir);
        Application.systemLanguage = language;
        Application.identifier = "com.example.tilepuzzle";
        sprites.Clear();
        GameConsole.Mark();
        // Assets load before any scene is registered. The builders registered below are only
        // delegates, so they run at scene load, after this call has returned.
        EngineHost.Load(BuildAssets);
        SceneManager.RegisterScene("Intro", BuildIntro);
        SceneManager.RegisterScene("Main", BuildMain);
        for (int i = 0; i < EpisodeScenes.Length; i++)
        {
            // The copy is needed because a C# for-loop variable is shared by every iteration.
            // Without it, each lambda would see i's final value of 3 and build a fourth background
            // instead of its own.
            int e = i;
            SceneManager.RegisterScene(EpisodeScenes[i], () => BuildEpisodeBG(e));
        }
    }

    /// <summary>Loads the intro scene (the first scene of the build).</summary>
    public static void Start()
    {
        // Setup must have run first: "Intro" is only a known scene name once Setup has registered
        // BuildIntro under it.
        SceneManager.LoadScene("Intro");
        EngineHost.Frame();
    }

    /// <summary>
    /// Builds the intro scene: an event system, the IntroSceneManager, and a terms panel whose
    /// Agree button calls ConfirmTOU.
    /// </summary>
    static void BuildIntro()
    {
        var root = Go("Intro", null, true);
        root.AddComponent<EventSystem>();
        var ism = root.AddComponent<IntroSceneManager>();
        var terms = Go("TermsOfUse", root.transform);
        Lbl(terms.transform, "TermsText", "Terms of Use");
        Btn(terms.transform, "Agree", ism.ConfirmTOU);
        // Set takes alternating field names and values. nextScene must match the "Main" name
        // registered in Setup, or the intro has no scene to move on to.
        ism.Set("nextScene", "Main", "loadingBar", Bar(root.transform, "LoadingBar"), "text", Lbl(root.transform, "LoadingText"), "termsofuseroot", terms);
    }

    /// <summary>
    /// Builds one episode background; e is the zero-based episode index, so names read "Episode1
    /// Background" and up.
    /// </summary>
    static void BuildEpisodeBG(int e)
    {
        var go = Go("Episode" + (e + 1) + " Background");
        var bg = go.AddComponent<EpisodeBGRoot>();
        bg.mTrans = go.transform;
        // The colour shifts from blue toward red as e grows: e = 0 gives (0.2, 0.6, 0.9) and e = 2
        // gives (0.6, 0.6, 0.5).
        bg.backgroundColor = new Color(0.2f + 0.2f * e, 0.6f, 0.9f - 0.2f * e);
        bg.Set("characterSpawnPos", Go("CharacterSpot", go.transform).transform);
    }

    /// <summary>
    /// BuildMain assigns this at the start of the UI section. Every Panel call must come after that
    /// assignment. Show's lambdas read the field only when a button is clicked, so they use
    /// whichever UIAssistant was assigned last.
    /// </summary>
    static UIAssistant uia;

    /// <summary>A page panel (hidden until UIAssistant shows it), listed in the given pages.</summary>
    static Transform Panel(Transform parent, string name, params string[] pages)
    {
        // Each panel gets a CPanel and starts inactive; UIAssistant is left to activate it when
        // one of its pages is shown.
        var go = Go(name, parent);
        go.AddComponent<CPanel>();
        go.SetActive(false);
        // Looks up each named page and creates it on first use, then appends this panel's name.
        // One panel can belong to several pages; TopBar is listed in eight. Called with no page
        // names, the panel is hidden but joins no page. A repeated page name adds the panel to
        // that page twice.
        foreach (string p in pages)
        {
            var page = uia.pages.Find(x => x.name == p);
            if (page == null) uia.pages.Add(page = new UIAssistant.Page { name = p });
            page.panels.Add(name);
        }
        return go.transform;
    }

    /// <summary>
    /// The page is looked up only when the button is clicked, so a button may name a page whose
    /// Panel call comes later in BuildMain.
    /// </summary>
    static UnityAction Show(string page)
    {
        return () => uia.ShowPage(page);
    }

    /// <summary>
    /// Builds a vertical-only scroll view whose viewport is the ScrollRect's own 100 by 200 rect.
    /// The child that will hold the rows is returned through content for Row to fill. The returned
    /// ScrollRectEnsureVisible is what the store, character and achievement rows receive as srv.
    /// </summary>
    static ScrollRectEnsureVisible Scroll(Transform parent, string name, out RectTransform content)
    {
        var sr = Add<ScrollRect>(parent, name);
        sr.viewport = (RectTransform)sr.transform;
        sr.viewport.sizeDelta = new Vector2(100, 200);
        content = (RectTransform)Go("content", sr.transform).transform;
        sr.content = content;
        sr.horizontal = false;
        return sr.gameObject.AddComponent<ScrollRectEnsureVisible>().Set("scrollRect", sr);
    }

    /// <summary>
    /// Places row index out of count rows, 100 units apart and centred on the content's middle, and
    /// sizes the content to hold them all. Every call for a list passes the same count, so resizing
    /// again does no harm. For example, with count = 3 the content is 300 tall and rows 0, 1 and 2
    /// sit at y = 100, 0 and -100.
    /// </summary>
    static Transform Row(RectTransform content, string name, int index, int count)
    {
        content.sizeDelta = new Vector2(100, 100 * count);
        return Go(name, content, new Vector3(0, 50 * count - 50 - 100 * index, 0)).transform;
    }

    /// <summary>
    /// The state is set without notification, so building fires no onValueChanged. Each ToggleGroup
    /// below gets exactly one toggle built on: Global for scope, AllTime for span.
    /// </summary>
    static Toggle Tog(Transform p, string name, ToggleGroup group, bool on)
    {
        var t = Add<Toggle>(p, name);
        t.SetIsOnWithoutNotify(on);
        t.group = group;
        return t;
    }

    /// <summary>
    /// Builds the main scene: managers, the field with its cameras, and every UI page, then hands
    /// the managers their references. Objects are built in the order the managers need them, and
    /// the scene root carries MyDontDestroy.
    /// </summary>
    static void BuildMain()
    {
        var root = Go("Main");
        root.AddComponent<MyDontDestroy>().Set("mGo", root);

        // ---- managers (woken first) ----
        var mgr = Go("Managers", root.transform);
        var project = mgr.AddComponent<Project>();
        var profile = mgr.AddComponent<ProfileAssistant>();
        // The starting inventory as (item, count) pairs, handed to ProfileAssistant as its initial
        // items.
        foreach (var (id, n) in new[] { (ItemID.gold, 2000), (ItemID.diamond, 200), (ItemID.life, 5), (ItemID.lifeslot, 5), (ItemID.chOne, 1) })
            profile.initialItems.Add(new InitialItem { type = id, initialCount = n });
        mgr.AddComponent<LocalizationAssistant>();
        var ga = mgr.AddComponent<MyGameAssistant>();
        var audio = mgr.AddComponent<AudioAssistant>();
        // Each clip is one second long: AudioClip.Create gets 44100 samples, one channel, a 44100
        // Hz rate and no streaming. The first four names equal the BGMType names mapped in bgmName
        // further down.
        foreach (string clip in new[] { "PuzzleJungle", "PuzzleDark", "Suspense2", "SuspenseSpooky", "Step", "Coin", "Win", "Start" })
            audio.clips.Add(AudioClip.Create(clip, 44100, 1, 44100, false));
        var ads = mgr.AddComponent<AdAssistant>();
        ads.gameId = "1234567";
        mgr.AddComponent<ServiceAssistant>();
        var billing = mgr.AddComponent<BerryStoreAssistant>();
        var lm = mgr.AddComponent<LevelManager>();
        var pm = mgr.AddComponent<PlayerManager>();
        var sm = mgr.AddComponent<SessionManager>();
        var am = mgr.AddComponent<AchievementManager>();
        var rm = mgr.AddComponent<RewardManager>();
        var lmm = mgr.AddComponent<LevelModeManager>();
        var sale = mgr.AddComponent<SaleItemManager>();
        var saves = mgr.AddComponent<GoogleSavedGameManager>();
        var itemInfo = mgr.AddComponent<ItemInfoWindow>();
        mgr.AddComponent<MyTestScript>().isKeyboardControl = true;
        var minimap = mgr.AddComponent<bl_MiniMap>();
        var pool = Go("SpawnPool", root.transform).AddComponent<MySpawnPool>();
        pool.Set("preMrewardCoin", 5, "rewardCoinPref", rewardCoinPrefab);
        // The pool gets one entry per key of poolPrefabs; an existing key is overwritten, not
        // duplicated.
        foreach (var kv in poolPrefabs) pool.items[kv.Key] = new MyItemInfo { prefab = kv.Value };

        // ---- field and cameras ----
        var field = Go("Field", root.transform);
        var levels = Go("Levels", field.transform);
        var fieldCam = Go("FieldCamera", field.transform).AddComponent<Camera>();
        // Unity's Camera.main returns the first enabled camera tagged "MainCamera", so this field
        // camera is the one that lookup finds. It is also given to MyGameAssistant as
        // PlatformCamera and to SessionManager as fieldCamera.
        fieldCam.tag = "MainCamera";
        var mapCam = Go("MapCamera", field.transform).AddComponent<Camera>();
        mapCam.fieldOfView = 30;
        var camTarget = Go("CamTarget", field.transform).transform;
        var rig = Go("CameraRig", field.transform);
        // The rig's CameraControl is pointed at the rig's own CameraDataManager and at CamTarget.
        // The same three objects are passed on to MyUIController at the end of BuildMain.
        var camData = rig.AddComponent<CameraDataManager>();
        var camControl = rig.AddComponent<CameraControl>();
        camControl.target = camTarget;
        camControl.dataManager = camData;
        var uic = Go("UIController", field.transform).AddComponent<MyUIController>();
        var menuBG = Go("MenuBG", root.transform);

        // ---- UI ----
        var ui = Go("UI", root.transform, true);
        // Must be assigned before the first Panel call below, because Panel and Show work through
        // this static field.
        uia = ui.AddComponent<UIAssistant>();
        // startPage must exactly match a page name that the Panel calls register, here the main
        // menu page "AdvantureMenu".
        uia.Set("startPage", "AdvantureMenu");
        ui.AddComponent<EventSystem>();
        var uiCam = ui.AddComponent<Camera>();
        var uiPool = Go("UIPool", ui.transform).AddComponent<MyUIItemPoolManager>();
        // The UI item pool receives every prefab from uiPoolPrefabs under the same keys.
        foreach (var kv in uiPoolPrefabs) uiPool.prefabs[kv.Key] = kv.Value;
        Go("Tips", ui.transform).AddComponent<TipManager>();
        var t = ui.transform;

        // Top bar: counters and the store.
        var top = Panel(t, "TopBar", "AdvantureMenu", "LevelListUI", "InfinityMode", "Store", "Characters", "Achievement", "PlayerInfo", "Settings");
        // Dina's template holds {letter} markers, each paired with the letter and key arguments
        // that follow it. For example, "{l} +{x} next {n}" takes l from LifesCount, x from
        // ExtraLifesCount and n from NextLifeTimer.
        Dina(top, "GoldCount", "{g}", "g", "Gold");
        // update is switched on only for this counter, which includes the next-life timer, and for
        // the HUD score.
        Dina(top, "LifeCount", "{l} +{x} next {n}", "l", "LifesCount", "x", "ExtraLifesCount", "n", "NextLifeTimer").update = true;
        Dina(top, "PlayerLevel", "Lv {p}", "p", "PlayerLevel");
        // The three icons are kept as transforms for LevelModeManager (gold, diamond, life) and
        // AchievementManager (diamond slot).
        var goldIcon = Img(top, "GoldIcon", "Gold").transform;
        var diamondIcon = Img(top, "DiamondIcon", "Diamond").transform;
        var lifeIcon = Img(top, "LifeIcon", "Heart").transform;
        // Each Add button opens the store at a StoreItemName. ShowStore has ga.storeIndex, which
        // the store loop fills with one row per name it builds.
        Btn(top, "AddGold", () => ga.ShowStore(StoreItemName.CoinExchanger));
        Btn(top, "AddDiamond", () => ga.ShowStore(StoreItemName.Diamond_1));
        Btn(top, "AddLife", () => ga.ShowStore(StoreItemName.LifeFull));
        Btn(top, "Home", Show("AdvantureMenu"));
        Btn(top, "PreviousPage", uia.ShowPreviousPage);

        // Main menu.
        var menu = Panel(t, "AdvantureMenu", "AdvantureMenu");
        Btn(menu, "Play", Show("LevelListUI"));
        Btn(menu, "Endless", Show("InfinityMode"));
        // Characters and Achievements are kept so the menu tip arrow and the achievement
        // reward-waiting flag can be parented under them.
        var charBtn = Btn(menu, "Characters", Show("Characters"));
        var achBtn = Btn(menu, "Achievements", Show("Achievement"));
        Btn(menu, "PlayerInfo", Show("PlayerInfo"));
        Btn(menu, "Settings", Show("Settings"));
        Btn(menu, "Store", Show("Store"));
        Go("SelectedCharacter", menu).AddComponent<CurCharacterSpawner>();
        Go("SelectedAbilities", menu).AddComponent<CurCharacterAbilityDisplay>();
        // The arrow object lives under the Characters button; the manager is given a saveKey and a
        // minLevel of 1.
        menu.gameObject.AddComponent<TipArrowManager>().Set("TipArrow", Go("TipArrow", charBtn.transform), "saveKey", "tipArrow_characters", "minLevel", 1);

        // Episode list.
        var list = Panel(t, "LevelListUI", "LevelListUI");
        var es = list.gameObject.AddComponent<EpisodeSelection>();
        var episodes = new List<GameObject>();
        // One episode entry per background scene, each with LevelsPerEpisode level buttons. The
        // entries are collected in index order so that position e in episodeListBtns matches
        // EpisodeScenes[e].
        for (int e = 0; e < EpisodeScenes.Length; e++)
        {
            var ep = Go("Episode" + (e + 1), list);
            var buttons = new List<LevelButton>();
            for (int i = 0; i < LevelsPerEpisode; i++) buttons.Add(LevelBtn(ep.transform, "Level" + (e * LevelsPerEpisode + i + 1)));
            ep.AddComponent<EpisodeListBtn>().Set("episodeIndex", e, "levelButtons", buttons);
            episodes.Add(ep);
        }
        es.Set("episodeListBtns", episodes, "menuBGRoot", menuBG.transform, "episodeBGScene", EpisodeScenes, "mGo", list.gameObject);
        Btn(list, "EpisodeLeft", es.LeftBtn);
        Btn(list, "EpisodeRight", es.RightBtn);
        // Built without a click action: LastLevelPlayBtn receives the button itself through
        // lastPlayBtn, along with a HintArrow child.
        var last = Btn(list, "PlayLast");
        last.gameObject.AddComponent<LastLevelPlayBtn>().Set("lastPlayBtn", last, "HintArrow", Go("HintArrow", last.transform));

        // Endless modes and the leaderboard panel.
        var inf = Panel(t, "InfinityMode", "InfinityMode");
        // Builds one endless-mode card per level type A to D. Each card's leaderboard id is
        // "board_" plus the type, for example "board_B", and each is registered in
        // LevelModeManager.lMode under its type.
        foreach (LevelType lt in new[] { LevelType.A, LevelType.B, LevelType.C, LevelType.D })
        {
            var mt = Go("Mode" + lt, inf).transform;
            var m = mt.gameObject.AddComponent<InfinityMode>();
            m.ltype = lt;
            m.LEADERBOARD_ID = "board_" + lt;
            m.bgImage = Img(mt, "Background");
            m.Set("rewardBtn", Btn(mt, "Reward" + lt), "startBtn", Btn(mt, "Start" + lt), "scoreLbl", Lbl(mt, "LastScore"), "highscoreLbl", Lbl(mt, "BestScore"),
                "myRankLbl", Lbl(mt, "Rank"), "myIcon", Img(mt, "Icon"), "selectModeBtn", Btn(mt, "Select" + lt));
            // Two score goals per mode. g = 0 needs 30 points and pays 100 gold; g = 1 needs 100
            // points and pays 5 diamonds.
            for (int g = 0; g < 2; g++)
            {
                var rt = Go("Goal" + (g + 1), mt).transform;
                m.lRewardInfo.Add(new InfinityMode.InfinityRewardInfo
                {
                    score = g == 0 ? 30 : 100, rewardID = g == 0 ? ItemID.gold : ItemID.diamond, rewardItemCount = g == 0 ? 100 : 5,
                    rewaredMark = Go("claimed", rt), rewardItemImage = Img(rt, "icon"), scoreLbl = Lbl(rt, "score"), rewardCountLbl = Lbl(rt, "count")
                });
            }
            Btn(mt, "Share" + lt, m.ShareBtn);
            lmm.lMode[lt] = new ModeRankingInfo { mode = m };
        }
        // The leaderboard panel holds two independent toggle groups: scope (Global or Friends) and
        // time span (AllTime, Week or Today).
        var board = Go("Leaderboard", inf).transform;
        var scope = Go("Scope", board).AddComponent<ToggleGroup>();
        var span = Go("Span", board).AddComponent<ToggleGroup>();
        var connect = Btn(board, "Connect");
        lmm.avatar = Img(board, "Avatar", "avatar");
        lmm.connectButton = connect;
        lmm.playerLabel = Lbl(board, "Player");
        lmm.GlobalButton = Tog(board, "Global", scope, true);
        lmm.FriendsButton = Tog(board, "Friends", scope, false);
        lmm.AllTimeButton = Tog(board, "AllTime", span, true);
        lmm.WeekButton = Tog(board, "Week", span, false);
        lmm.TodayButton = Tog(board, "Today", span, false);
        lmm.SubmitScoreButton = Btn(board, "SubmitScores");
        lmm.openLeaderboardUiBtn = Btn(board, "OpenLeaderboard");
        // Only SubmitScores and OpenLeaderboard are listed as buttons that depend on a connection;
        // Connect itself is left out.
        lmm.ConnectionDependedntButtons = new Selectable[] { lmm.SubmitScoreButton, lmm.openLeaderboardUiBtn };
        var ranks = Go("Ranks", board);
        // Five fixed rank rows, stacked by the VerticalLayoutGroup added to Ranks in the Set call
        // below.
        for (int i = 0; i < 5; i++)
        {
            var r = Go("Rank" + (i + 1), ranks.transform).transform;
            lmm.lRankItem.Add(new RankItem { mGo = r.gameObject, avata = Img(r, "avatar"), lbl = Lbl(r, "text") });
        }
        lmm.Set("curModeLbl", Lbl(board, "Mode"), "goldIconTrans", goldIcon, "diamondIconTrans", diamondIcon, "liveIconTrans", lifeIcon,
            "selectedColor", Color.yellow, "initalColor", Color.white, "rankingItemLayout", ranks.AddComponent<VerticalLayoutGroup>(), "connectBtnLbl", Lbl(connect.transform, "label", "Connect"));

        // Store.
        var store = Panel(t, "Store", "Store");
        // One store row per StoreItemName value except the first, which the loop skips by starting
        // at 1. Rows use index i - 1 out of names.Length - 1, so the first row built sits at the
        // top of the list.
        var srv = Scroll(store, "StoreList", out var storeContent);
        var names = (StoreItemName[])Enum.GetValues(typeof(StoreItemName));
        for (int i = 1; i < names.Length; i++)
        {
            var sn = names[i];
            var entry = Row(storeContent, sn.ToString(), i - 1, names.Length - 1);
            // Set returns the component, which is why the row can be stored in ga.storeIndex for
            // ShowStore.
            var item = entry.gameObject.AddComponent<ScrollRectEnsureItem>().Set("srv", srv);
            ga.storeIndex[sn] = item;
            var buy = Btn(entry, "Buy" + sn);
            var iap = buy.gameObject.AddComponent<BerryStorePurchaserIAP>();
            iap.price = Lbl(buy.transform, "price");
            iap.purchaseButton = buy;
            // The sku is "pack_" plus the lowercased enum name. The same string is added to
            // billing.skus, which also collects the sale and hero skus further down.
            iap.sku = "pack_" + sn.ToString().ToLowerInvariant();
            // The item granted is chosen from the name's prefix: "Diamond" gives diamonds, "Life"
            // gives lives and anything else gives gold. The count is 10 times the enum position,
            // so the value at position 2 grants 20.
            iap.lItems.Add(new StorePurchaserItem { itemID = sn.ToString().StartsWith("Diamond") ? ItemID.diamond : sn.ToString().StartsWith("Life") ? ItemID.life : ItemID.gold, count = 10 * i });
            billing.skus.Add(iap.sku);
        }
        Btn(store, "ItemInfo", () => itemInfo.ShowItem(Spr("Gold"), "Gold buys characters, shields and extra moves."));

        // Sale offers and the item info window.
        var saleWin = Panel(t, "SaleItemWindow", "SaleItemWindow");
        // Three sale offers with skus "sale_1" to "sale_3", granting 50, 100 and 150 diamonds.
        // Each is listed both in SaleItemManager and among the billing skus.
        for (int i = 0; i < 3; i++)
        {
            var b = Btn(saleWin, "BuySale" + (i + 1));
            var s = b.gameObject.AddComponent<SaleItemIAP>();
            s.price = Lbl(b.transform, "price");
            s.purchaseButton = b;
            s.sku = "sale_" + (i + 1);
            s.lItems.Add(new StorePurchaserItem { itemID = ItemID.diamond, count = 50 * (i + 1) });
            s.Set("timeLbl", Lbl(b.transform, "time"));
            sale.SaleItemList.Add(s);
            billing.skus.Add(s.sku);
        }
        Btn(saleWin, "SaleClose", uia.ShowPreviousPage);
        var infoWin = Panel(t, "ItemInfoWindow", "ItemInfoWindow");
        // The window's icon and text are handed to ItemInfoWindow, whose ShowItem the store's
        // ItemInfo button calls.
        itemInfo.Set("itemIcon", Img(infoWin, "Icon"), "infoLbl", Lbl(infoWin, "Info"));
        Btn(infoWin, "InfoClose", uia.ShowPreviousPage);

        // Characters.
        var chars = Panel(t, "Characters", "Characters");
        var csrv = Scroll(chars, "CharacterList", out var charContent);
        // conditions, abilities and maps are indexed in step with Heroes, so Heroes may hold at
        // most five ids, and heroPrefabs needs one prefab per hero.
        var conditions = new[] { (CharacterGetCondition.Coin, 0), (CharacterGetCondition.Coin, 500), (CharacterGetCondition.Diamond, 50), (CharacterGetCondition.Purchase, 0), (CharacterGetCondition.Mission, 6) };
        // Each ability string is a space-separated list of Type=value pairs. The empty first
        // string yields no pairs because empty entries are dropped when splitting. For example,
        // "BonusMissionTime=10 BonusRewardGold_DiamondRate=0.2" sets two abilities.
        var abilities = new[] { "", "BonusMissionMove=5", "BonusMissionTime=10 BonusRewardGold_DiamondRate=0.2", "BonusRewardGold_DiamondRate=0.5", "BonusMissionMove=10" };
        var maps = new[] { "Coin", "Pot", "Trap", "Coin Pot Trap", "Enemy" };
        for (int i = 0; i < Heroes.Length; i++)
        {
            var et = Row(charContent, "Hero" + (i + 1), i, Heroes.Length);
            var csi = et.gameObject.AddComponent<CharacterStoreItem>();
            csi.price = Lbl(et, "price");
            csi.purchaseButton = Btn(et, "BuyHero" + (i + 1));
            csi.title = Lbl(et, "name");
            Btn(et, "SelectHero" + (i + 1)).gameObject.AddComponent<SelectCharacterBtn>();
            // Each hero row is given its own sku, "hero_" plus its 1-based position, and one
            // purchasable item: one unit of that hero's id.
            csi.Set("characterId", Heroes[i], "selectedMark", Go("selected", et), "characterSpawnPosRoot", Go("model", et).transform, "srv", csrv,
                "mapAbilityRoot", Go("abilities", et).transform, "currencyImage", Img(et, "currency"), "sku", "hero_" + (i + 1),
                "characterItem", new List<StorePurchaserItem> { new StorePurchaserItem { itemID = Heroes[i], count = 1 } });
            var mi = new MyCharacterInfo
            {
                itemID = Heroes[i], cgCondition = conditions[i].Item1, cgConditionValue = conditions[i].Item2, sku = "hero_" + (i + 1),
                prefab = heroPrefabs[i].transform, localization_Name = "name_" + Heroes[i], localization_Description = "name_" + Heroes[i], cstoreItem = csi
            };
            // Enum.Parse throws on any name that isn't a CharacterAbilityType. The values parse
            // with the invariant culture, so "0.2" reads the same whatever the system culture.
            foreach (string a in abilities[i].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                mi.ability[Enum.Parse<CharacterAbilityType>(a.Split('=')[0])] = float.Parse(a.Split('=')[1], System.Globalization.CultureInfo.InvariantCulture);
            // Split here keeps empty entries, so each map string must be single-spaced and
            // non-empty; "Coin Pot Trap" gives three minimap icons.
            foreach (string a in maps[i].Split(' ')) mi.minimapAbilitys.Add(Enum.Parse<MinimapIconType>(a));
            pm.lCharacterInfos.Add(mi);
            billing.skus.Add(mi.sku);
        }
        // Every CharacterAbilityType gets a description key and icon, including types that no hero
        // uses.
        foreach (CharacterAbilityType c in Enum.GetValues(typeof(CharacterAbilityType)))
            pm.characterAbilityInfo[c] = new CharacterAbilityInfo { descriptionKey = "ability_" + c, icon = Spr("ability_" + c) };

        // Player level and perks.
        var info = Panel(t, "PlayerInfo", "PlayerInfo");
        // Ten experience thresholds, increasing from 100 to 4000.
        pm.levelExp = new[] { 100, 250, 450, 700, 1000, 1400, 1900, 2500, 3200, 4000 };
        info.gameObject.AddComponent<PlayerLevelDisplay>().Set("levelLbl", Lbl(info, "Level"), "percentLbl", Lbl(info, "Percent"), "bar", Bar(info, "LevelBar"));
        info.gameObject.AddComponent<PlayerExpDisplay>().Set("expLbl", Lbl(info, "Exp"), "expSlider", Bar(info, "ExpBar"), "isDisplayBar", true);
        // Each perk is (required experience, ability type, amount). For example, 200 experience
        // unlocks LimitationIncreaseTime with 15.
        var perks = new[] { (100, PlayerAbilityType.LimitationIncreaseMove, 5f), (200, PlayerAbilityType.LimitationIncreaseTime, 15f), (300, PlayerAbilityType.MinimapAbilityIncrease, 0.5f), (500, PlayerAbilityType.IncreaseHeart, 1f) };
        for (int i = 0; i < perks.Length; i++)
        {
            var pt = Go("Perk" + (i + 1), info).transform;
            var pui = pt.gameObject.AddComponent<PlayerAbilityInfoUI>();
            pui.indexLbl = Lbl(pt, "index");
            pui.requireExpLbl = Lbl(pt, "exp");
            pui.barMarker = Go("marker", pt).transform;
            pui.markerBg = Img(pt, "markerBg");
            pui.infoTrans = Go("info", pt).transform;
            pui.infoBg = Img(pt, "infoBg");
            pui.descriptionLbl = Lbl(pt, "description");
            pui.abilityImage = Img(pt, "icon");
            pm.lPlayerAbility.Add(new PlayerAbility { requireExp = perks[i].Item1, paType = perks[i].Item2, abilityAmount = perks[i].Item3, pAbilityUI = pui });
        }
        // Every PlayerAbilityType gets a localization key and icon named "perk_" plus the type.
        foreach (PlayerAbilityType p in Enum.GetValues(typeof(PlayerAbilityType)))
        {
            pm.pAbilityLocalization[p] = "perk_" + p;
            pm.pAbilityIcon[p] = Spr("perk_" + p);
        }

        // Achievements: a row per series.
        var ach = Panel(t, "Achievement", "Achievement");
        var asrv = Scroll(ach, "AchievementList", out var achContent);
        // Each series is (AchievementManager field name, key, target list). The field name and key
        // differ only for the four mode series, such as AModeCumulative_score with key AMode.
        var series = new[] { ("clearLevels", "clearLevels", "1 5 15"), ("resurrection", "resurrection", "1 3"), ("rCleartime", "rCleartime", "1 5"), ("rMove", "rMove", "1 5"),
            ("collectGold", "collectGold", "2000 5000"), ("collectCharacter", "collectCharacter", "1 3"), ("killenemy", "killenemy", "1 5"),
            ("AModeCumulative_score", "AMode", "50 200"), ("BModeCumulative_score", "BMode", "50 200"), ("CModeCumulative_score", "CMode", "50 200"), ("DModeCumulative_score", "DMode", "50 200") };
        var rows = new List<AchieveUIItem>();
        for (int s = 0; s < series.Length; s++)
        {
            var (fieldName, key, targets) = series[s];
            var rt = Row(achContent, "Achieve_" + key, s, series.Length);
            var row = rt.gameObject.AddComponent<AchieveUIItem>();
            row.rewardBtn = Btn(rt, "Claim_" + key);
            row.Set("titleLbl", Lbl(rt, "title"), "contentLbl", Lbl(rt, "text"), "progressLbl", Lbl(rt, "progress"), "rewardNumLbl", Lbl(rt, "reward"), "srv", asrv);
            rows.Add(row);
            var entries = new List<AchievementManager.DefaultAchievement>();
            // One achievement per target, all sharing this series' row. rewardNum reads
            // entries.Count before the Add, so rewards rise by 10 per step. For example,
            // clearLevels with "1 5 15" gives saveKeys achieve_clearLevels1, 5 and 15 with rewards
            // 10, 20 and 30.
            foreach (string n in targets.Split(' '))
                entries.Add(new AchievementManager.DefaultAchievement
                {
                    saveKey = "achieve_" + key + n, achievemtName = key + n, targetNum = int.Parse(n), rewardNum = 10 * (entries.Count + 1), aUIItem = row,
                    lKeyTitle = "achieve_" + key + "_title", lKeyDescription = "achieve_" + key + "_desc"
                });
            // Set writes the list to the field named by the series, so the first tuple element
            // must name an AchievementManager field.
            am.Set(fieldName, entries);
        }
        // The rows are stored in series order, one per series.
        am.aUIItems = rows.ToArray();
        am.waitRewardedFlag = Go("RewardWaiting", achBtn.transform);
        am.Set("rewardItemPrefab", achieveRewardPrefab.transform, "diamondSlot", diamondIcon);

        // Settings: language, sharing, links, cloud saves.
        var set = Panel(t, "Settings", "Settings");
        Add<Dropdown>(set, "Language").gameObject.AddComponent<LanguagesDropdownMenu>();
        Loc(set, "LanguageLabel", "label_language");
        Btn(set, "ShareGame", ga.ShareGame);
        Btn(set, "ShareScreenshot", ga.ShareScreehshot);
        Btn(set, "Review", ga.OpenAppReviewPage);
        Btn(set, "Channel", ga.OpenMelvaviaYoutubeChannel);
        Btn(set, "CloudSave", saves.CreateNewSnapshot);
        Btn(set, "CloudSavesUI", saves.ShowSavedGamesUI);
        Btn(set, "CloudLoad", saves.LoadSavedGames);
        // Kept for MyGameAssistant, which receives it as verLbl.
        var verLbl = Lbl(set, "Version");

        // Play field HUD.
        var hud = Panel(t, "Field", "Field");
        Dina(hud, "LevelTitle", "{l}", "l", "CurrentLevel");
        Dina(hud, "Score", "{s}", "s", "InfinityModeScore").update = true;
        var moves = Go("Moves", hud).transform;
        // Two LimitationDisplays, one for moves and one for time. LevelLimitationActive receives
        // each display's object so it can switch them separately.
        moves.gameObject.AddComponent<LimitationDisplay>().Set("limitationType", LimitationType.Move, "countLbl", Lbl(moves, "movesLeft"), "bgImage", Img(moves, "bg"));
        var time = Go("Time", hud).transform;
        time.gameObject.AddComponent<LimitationDisplay>().Set("limitationType", LimitationType.Time, "countLbl", Lbl(time, "timeLeft"), "bgImage", Img(time, "bg"));
        hud.gameObject.AddComponent<LevelLimitationActive>().Set("timeLimitationActive", new[] { time.gameObject }, "moveLimitationActive", new[] { moves.gameObject });
        var missionPanel = Go("Missions", hud).AddComponent<TargetPanelTweener>();
        // One display per MissionType except None. Each is registered in the UI pool under its
        // type, and its label is named after the type.
        foreach (MissionType m in Enum.GetValues(typeof(MissionType)))
        {
            if (m == MissionType.None) continue;
            var md = Go("Mission" + m, missionPanel.transform).transform;
            var shown = Go("shown", md);
            md.gameObject.AddComponent<TargetMissionDisplay>().Set("targetMission", m, "lbl", Lbl(shown.transform, m.ToString()), "mGo", shown);
            uiPool.missionTargetTrans[m] = md;
        }
        var heart = Img(hud, "HeartSlot", "Heart").transform;
        Go("Face", hud).AddComponent<CurCharacterFaceIcon>().Set("faceIcon", Img(hud, "FaceIcon"));
        Btn(hud, "Pause", Show("Pause"));
        var shield = Btn(hud, "Shield");
        shield.gameObject.AddComponent<ShieldActiveBtn>().Set("btn", shield, "hidTarget", shield.transform, "cgroup", shield.gameObject.AddComponent<CanvasGroup>());
        var clear = Btn(hud, "ClearLevel");
        clear.gameObject.AddComponent<LevelClearBtn>().Set("buyBtn", clear, "priceLbl", Lbl(clear.transform, "price"), "cgroup", clear.gameObject.AddComponent<CanvasGroup>());
        Btn(hud, "CamRotate", uic.CamNextRotate);
        var topView = Btn(hud, "TopView", uic.ChangeViewMode);
        var modeBtn = Btn(hud, "ModeBtn", uic.ModeBtnClick);
        var keyHintRoot = Go("KeyHintRoot", hud);
        var keyBackRoot = Go("KeyBackRoot", hud);
        // The key hint and key back-step roots start hidden. SessionManager receives both the
        // buttons and their roots.
        keyHintRoot.SetActive(false);
        keyBackRoot.SetActive(false);
        var keyHint = Btn(keyHintRoot.transform, "KeyHint", sm.UseKeyHolderHint);
        var keyBack = Btn(keyBackRoot.transform, "KeyBack", sm.BackStepMovableKeyBtn);
        // Control Panel is passed no pages, so it is hidden and belongs to no page.
        var control = Panel(hud, "Control Panel");
        var hintTargets = new List<(UIHintTargetType, Button)>
        {
            (UIHintTargetType.ForwardBtn, Btn(control, "Forward", sm.ForwardStep)), (UIHintTargetType.BackBtn, Btn(control, "Back", sm.BackStep)),
            (UIHintTargetType.LeftBtn, Btn(control, "Left", sm.LeftStep)), (UIHintTargetType.RightBtn, Btn(control, "Right", sm.RightStep)),
            (UIHintTargetType.ShieldBtn, shield), (UIHintTargetType.LevelClearBtn, clear), (UIHintTargetType.ModeBtn, modeBtn)
        };
        // Each hint-target button gets a HintActionProxy of type BtnOnClick with an empty event
        // array. The UI pool maps its hint type to that proxy, and the button's own transform is
        // used as the mark target.
        foreach (var (type, b) in hintTargets)
        {
            var proxy = b.gameObject.AddComponent<HintActionProxy>().Set("_proxyType", HintActionType.BtnOnClick, "uEvent", new UnityEvent[0], "btn", b);
            uiPool.uiHintTargets[type] = new UIHintInfo { actionBtn = proxy, markTarget = b.transform };
        }
        var cancel = Panel(hud, "cancel track btn");
        Btn(cancel, "CancelTrack", uic.CancelCamTracking);
        var minimapView = Add<ScrollRect>(hud, "Minimap");
        var minimapRotate = Go("MinimapRotate", minimapView.transform).transform;
        uiPool.uITransform[UITransformType.HeartSlot] = heart;
        uiPool.uITransform[UITransformType.LimitationPanel] = moves;
        uiPool.uITransform[UITransformType.ShieldActiveBtn] = shield.transform;
        // A local function, so the calls at the MyGameAssistant and SessionManager setup can use
        // it even though they come later. Each call adds a new inactive text effect under the HUD,
        // with text equal to its name.
        TextFx.TextFxUGUI Fx(string name)
        {
            var fx = Add<TextFx.TextFxUGUI>(hud, name);
            fx.text = name;
            fx.gameObject.SetActive(false);
            return fx;
        }

        // Session pages.
        var pause = Panel(t, "Pause", "Pause");
        pause.gameObject.AddComponent<ShowAdsOnEnable>();
        Btn(pause, "Continue", sm.Continue);
        Btn(pause, "Restart", () => sm.RestartGame(false));
        Btn(pause, "Quit", () => sm.Quit(false));
        var nomore = Panel(t, "NoMoreMoves", "NoMoreMoves");
        Dina(nomore, "Title", "{t}", "t", "No More Limitation Title");
        Dina(nomore, "Offer", "+{a}", "a", "AddLimitation");
        Btn(nomore, "BuyMore", sm.IncreaseLimitation);
        Btn(nomore, "GiveUp", () => sm.Quit(false));
        var revive = Panel(t, "Resurrection", "Resurrection");
        Loc(revive, "Title", "label_resurrection");
        Btn(revive, "Revive", sm.Resurrection);
        // Declining to revive goes straight to the YouLose page.
        Btn(revive, "NoRevive", Show("YouLose"));
        var lose = Panel(t, "YouLose", "YouLose");
        lose.gameObject.AddComponent<ShowAdsOnEnable>();
        Loc(lose, "Title", "label_youlose");
        Btn(lose, "LoseRestart", () => sm.RestartGame(false));
        Btn(lose, "LoseQuit", () => sm.Quit(false));
        var win = Panel(t, "YouWin", "YouWin");
        Dina(win, "Title", "{c} {g}", "c", "CurrentLevelComplete", "g", "Congratulation");
        Dina(win, "Score", "{s} best {b}", "s", "CurScore", "b", "CurLevelType BestScore");
        Btn(win, "Next", sm.NextLevel);
        Btn(win, "WinRestart", () => sm.RestartGame(false));
        Btn(win, "WinQuit", () => sm.Quit(false));
        Btn(win, "ShareScore", ga.ShareCurLevelScore);
        win.gameObject.AddComponent<SelectedCharacterSpawn>().Set("characterSpawnPos", Go("Winner", win).transform, "nameLbl", Lbl(win, "WinnerName"));
        win.gameObject.AddComponent<MyFireWork>().Set("spawnCenter", win, "spawnRandomX", 2f, "spawnRandomY", 2f);
        var reward = Panel(t, "Reward", "Reward");
        // Clips are added under the same names that RewardManager is given as chestOpenAni and
        // chestCloseAni, so those strings must stay in step.
        var chest = Go("Chest", reward).AddComponent<Animation>();
        chest.AddClip(new AnimationClip { name = "ChestOpen" }, "ChestOpen");
        chest.AddClip(new AnimationClip { name = "ChestClose" }, "ChestClose");
        var expRoot = Go("Exp", reward);
        expRoot.AddComponent<PlayerLevelDisplay>().Set("levelLbl", Lbl(expRoot.transform, "Level"), "percentLbl", Lbl(expRoot.transform, "Percent"), "bar", Bar(expRoot.transform, "Bar"));
        rm.Set("coinSpawnCenterPos", Go("CoinSpawn", reward).transform, "coinRangeX", 100f, "coinRangeY", 100f, "characterSpawnPos", Go("CharacterSpot", reward).transform,
            "getCharacterEffectPos", Go("EffectSpot", reward).transform, "goldCountLbl", Lbl(reward, "GoldCount"), "diamondCountLbl", Lbl(reward, "DiamondCount"),
            "rewatdItemImage", Img(reward, "RewardIcon"), "rewardItemLbl", Lbl(reward, "RewardText"), "chestAni", chest, "chestOpenAni", "ChestOpen", "chestCloseAni", "ChestClose",
            "windowRoot", reward, "expRoot", expRoot);
        Btn(reward, "RewardBack", rm.BackBtn);
        var more = Panel(t, "MoreLevels", "MoreLevels");
        Loc(more, "Text", "label_morelevels");
        Btn(more, "MoreOK", () => sm.Quit(false));
        var loading = Panel(t, "Loading", "Loading");
        // RandomTip is given four tip keys, tip_1 to tip_4.
        loading.gameObject.AddComponent<RandomTip>().Set("lbl", Lbl(loading, "Tip"), "tipKeys", new[] { "tip_1", "tip_2", "tip_3", "tip_4" });

        // ---- the managers' scene references ----
        project.ShieldCost = 300;
        // Fx builds a new PhaseText object here, separate from the text effects made for
        // SessionManager.
        ga.Set("verLbl", verLbl, "phaseText", Fx("PhaseText"), "defaultSprite", Spr("default"));
        ga.primeVersion = 1;
        ga.subVersion = 4;
        ga.UICamera = uiCam;
        ga.PlatformCamera = fieldCam;
        ga.defaultFont = new Font("Default");
        ga.fontList[SystemLanguage.English] = new Font("English");
        ga.fontList[SystemLanguage.Korean] = new Font("Korean");
        // Item infos for the listed items use "item_" keys and sprites. The loop after it adds one
        // per hero, using "face_" sprites.
        foreach (ItemID id in new[] { ItemID.gold, ItemID.diamond, ItemID.life, ItemID.lifeslot, ItemID.extramoves, ItemID.extraheart, ItemID.playerExp })
            ga.ItemInfos[id] = new ItemInfo { itemNameKey = "item_" + id, itemSprite = Spr("item_" + id) };
        foreach (ItemID id in Heroes) ga.ItemInfos[id] = new ItemInfo { itemNameKey = "name_" + id, itemSprite = Spr("face_" + id) };
        foreach (MissionType m in Enum.GetValues(typeof(MissionType))) ga.missionSprite[m] = Spr("mission_" + m);
        ga.actionBtnModeSprite[ActionBtnMode.CamForcusToPlayer] = Spr("focus_player");
        foreach (MinimapIconType m in Enum.GetValues(typeof(MinimapIconType)))
            ga.minimapIconInfo[m] = new MinimapAbilityInfo { localizationKey = "minimap_" + m, iconSprite = Spr("minimap_" + m) };
        // Each background-music type maps to its own name, which equals the names of the first
        // four audio clips.
        foreach (BGMType b in new[] { BGMType.PuzzleJungle, BGMType.PuzzleDark, BGMType.Suspense2, BGMType.SuspenseSpooky }) ga.bgmName[b] = b.ToString();
        foreach (string s in new[] { "questionmark", "Gold", "Diamond", "Heart", "LimitationMove", "LimitationTimne", "InfinityScoreItem" }) ga.itemSprites[s] = Spr(s);
        // Two materials on the built-in "Standard" shader, named KeyOn and KeyOff.
        ga.movableKeyMatOn = new Material(Shader.Find("Standard")) { name = "KeyOn" };
        ga.movableKeyMatOff = new Material(Shader.Find("Standard")) { name = "KeyOff" };
        ga.mapAbilityInfoPrefab = abilityPrefab;

        // Episode levels come from EpisodePath, and each endless type from "Levels/" plus its
        // name, for example "Levels/C".
        lm.levelPaths = new LevelManager.DLevelLocationPath();
        lm.levelPaths[LevelType.Episode] = new LevelManager.FPaths { paths = new[] { EpisodePath } };
        foreach (LevelType lt in new[] { LevelType.A, LevelType.B, LevelType.C, LevelType.D })
            lm.levelPaths[lt] = new LevelManager.FPaths { paths = new[] { "Levels/" + lt } };
        lm.Set("llViewer", Go("LevelListViewer", list).AddComponent<LevelListViewer>());
        // Called only after levelPaths and llViewer are assigned, as the last step of
        // LevelManager's setup.
        lm.LoadLevel(); // the editor's "Load Level" button: the level tables are scene data

        sm.characterPrefab = playerPrefab.transform;
        sm.minimap = minimap;
        sm.Set("fieldRoot", levels.transform, "fieldCamera", fieldCam, "startTextFx", Fx("StartText"), "levelCompleteTextFx", Fx("LevelCompleteText"),
            "gameOverTextFx", Fx("GameOverText"), "arrowKeyTipPref", arrowTipPrefab.transform, "keyHolderHintBtn", keyHint, "backStepMovableKeyBtn", keyBack,
            "keyHolderHintBtnRoot", keyHintRoot, "backStepMovableKeyBtnRoot", keyBackRoot);

        // Four view presets share a pitch of 50 and turn by 90 degrees each, with yaw 45, 135, 225
        // and 315. A separate straight-down preset is passed as TopDowm90Data.
        var views = new CameraData[4];
        for (int i = 0; i < 4; i++) views[i] = new CameraData { rotation = new Vector3(50, 45 + 90 * i, 0) };
        // camSizeMin and camSizeMax bound the camera size at 20 and 60.
        uic.camSizeMin = 20;
        uic.camSizeMax = 60;
        uic.Set("mapCamera", mapCam, "minimapScrollRect", minimapView, "camFilter", Go("CamFilter", mapCam.transform).transform, "camControl", camControl,
            "cameraDataManager", camData, "TopDowm90Data", new CameraData { rotation = new Vector3(90, 0, 0) }, "cameraData", views,
            "joysticRotate", Go("Joystick", control).transform, "minimapRotate", minimapRotate, "camTarget", camTarget, "changeViewModeBtnBG", topView.GetComponent<Image>(),
            "modeBtn", modeBtn, "modeBtnImage", Img(modeBtn.transform, "icon"));
    }

    /// <summary>
    /// Returns the same object it hides, so it can be used inline. It is used for rewardCheckMark,
    /// which then starts hidden.
    /// </summary>
    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Builds one level button. Its click is added as a persistent listener to the LevelButton's
    /// OnClick. Children for number, time, mission icons, open and locked states and reward are
    /// created under the button, whose transform also serves as playBtnTrans.
    /// </summary>
    static LevelButton LevelBtn(Transform p, string name)
    {
        var b = Btn(p, name);
        var t = b.transform;
        var lb = b.gameObject.AddComponent<LevelButton>();
        b.onClick.AddPersistentListener(lb.OnClick);
        // Open levels use white and closed levels gray, and the button's own Image is passed as
        // the background to tint.
        lb.Set("levelNumber", Lbl(t, "number"), "sessionTimeLbl", Lbl(t, "time"), "mGo", b.gameObject, "btnBg", b.GetComponent<Image>(),
            "openColor", Color.white, "closeColor", Color.gray, "goalMission", Go("goal", t), "goldMission", Go("coins", t), "diamondMission", Go("diamonds", t),
            "removeEnemy", Go("enemies", t), "matchKeyMission", Go("keys", t), "startGo", Go("open", t), "lockGo", Go("locked", t),
            "rewardCheckMark", Inactive(Go("rewarded", t)), "rewardIconImage", Img(t, "reward"), "rewardNumLbl", Lbl(t, "rewardCount"), "playBtnTrans", t);
        return lb;
    }
}
