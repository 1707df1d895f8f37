// The project's assets as Unity would hold them: prefabs (player, characters, enemies, bullets,
// pool items, UI pool items, tips) and the level prefabs registered at LevelManager's
// Resources.LoadAll paths. Levels are laid out from rows of characters (see PlaceTile).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELROZO;

public static partial class GameWorld
{
    public const float Tile = 1.5f;
    public const string EpisodePath = "Levels/Episode";

    static GameObject playerPrefab, bulletPrefab, rewardCoinPrefab, abilityPrefab, achieveRewardPrefab, arrowTipPrefab;
    static readonly Dictionary<MyUIItemType, GameObject> uiPoolPrefabs = new Dictionary<MyUIItemType, GameObject>();
    static readonly Dictionary<MyPoolItem, GameObject> poolPrefabs = new Dictionary<MyPoolItem, GameObject>();
    static readonly Dictionary<string, GameObject> enemyPrefabs = new Dictionary<string, GameObject>();
    static readonly List<GameObject> heroPrefabs = new List<GameObject>();
    public static readonly ItemID[] Heroes = { ItemID.chOne, ItemID.chTwo, ItemID.chThree, ItemID.chFour, ItemID.chFive };

    static GameObject Prefab(string name, bool ui = false)
    {
        var go = Go(name, null, ui);
        EngineHost.Prefab(go);
        return go;
    }

    static GameObject Model(Transform parent)
    {
        var m = Go("model", parent);
        m.AddComponent<Animator>();
        m.AddComponent<MeshRenderer>();
        return m;
    }

    static void BuildAssets()
    {
        uiPoolPrefabs.Clear(); poolPrefabs.Clear(); enemyPrefabs.Clear(); heroPrefabs.Clear();

        playerPrefab = Prefab("Player");
        Box(playerPrefab, new Vector3(0, 1, 0), new Vector3(0.8f, 1.8f, 0.8f), false, null, "Player");
        playerPrefab.AddComponent<Rigidbody>().isKinematic = true;
        Model(playerPrefab.transform);
        var bottom = Go("bottom", playerPrefab.transform);
        Box(bottom, Vector3.zero, new Vector3(0.5f, 0.2f, 0.5f), true);
        bottom.AddComponent<PlayerBottomCollider>();
        playerPrefab.AddComponent<WELROZOPlayerController>().movementStyle = WELROZOCharacterController.MovementStyle.TILED_JUMP;

        bulletPrefab = Prefab("Arrow");
        Box(bulletPrefab, Vector3.zero, Vector3.one * 0.4f, true, null, "Damage");
        bulletPrefab.AddComponent<Bullet>();

        enemyPrefabs["Melee"] = Enemy(null, "Melee", false);
        enemyPrefabs["Thrower"] = Enemy(null, "Thrower", true);

        for (int i = 0; i < Heroes.Length; i++)
        {
            var h = Prefab("Hero" + (i + 1));
            var m = Model(h.transform);
            h.AddComponent<CharacterRenders>().Set("renders", new[] { m.GetComponent<MeshRenderer>() }, "animators", new[] { m.GetComponent<Animator>() });
            h.AddComponent<MySetAnimation>().Set("anim", m.GetComponent<Animator>(), "lAnimStatus",
                new[] { new AnimStatus { vType = AnimStatus.AnimValueType.BoolType, parameter = "Idle", boolState = true } });
            heroPrefabs.Add(h);
        }

        foreach (MyPoolItem p in Enum.GetValues(typeof(MyPoolItem)))
        {
            var go = Prefab(p.ToString());
            string n = p.ToString();
            if (n.StartsWith("FireDam") || n.StartsWith("DelayFire"))
            {
                Box(go, new Vector3(0, 1, 0), new Vector3(1.2f, 2f, 1.2f), true, null, "Damage");
                go.AddComponent<MyAutoDespawn>();
            }
            else if (p == MyPoolItem.HintArrow3D)
                go.AddComponent<MyFollowTargetConstrain>();
            else if (p != MyPoolItem.PortalIn && p != MyPoolItem.ResurrectionMark)
            {
                go.AddComponent<ParticleSystem>();
                go.AddComponent<ParticleEffect>().killAfterLifetime = false;
            }
            poolPrefabs[p] = go;
        }

        rewardCoinPrefab = Prefab("RewardCoin", true);
        rewardCoinPrefab.AddComponent<RewardCoinTween>().Set("icon", Img(rewardCoinPrefab.transform, "icon"));

        foreach (MyUIItemType t in Enum.GetValues(typeof(MyUIItemType)))
        {
            var go = Prefab(t.ToString(), true);
            if (t == MyUIItemType.HpBar)
                go.AddComponent<FollowUIGage>().Set("gage", Bar(go.transform, "gage"));
            else
                go.AddComponent<MyHudTextBase>().Set("targetImage", Img(go.transform, "icon"), "countLbl", Lbl(go.transform, "count"));
            uiPoolPrefabs[t] = go;
        }

        abilityPrefab = Prefab("AbilityInfo", true);
        abilityPrefab.AddComponent<AbilityDisplay>().Set("minimapIcon", Img(abilityPrefab.transform, "icon"), "minimapAbilityNameLbl", Lbl(abilityPrefab.transform, "name"));

        achieveRewardPrefab = Prefab("AchieveReward", true);
        achieveRewardPrefab.AddComponent<AchievementRewardItem>().Set("text", Lbl(achieveRewardPrefab.transform, "count"), "rewardImage", Img(achieveRewardPrefab.transform, "icon"));

        arrowTipPrefab = Prefab("ArrowKeyTip", true);
        Loc(arrowTipPrefab.transform, "ArrowKeyTipText", "label_arrowkey_tip");
        Btn(arrowTipPrefab.transform, "TipOK").gameObject.AddComponent<TipConfirmKey>();

        BuildLevels();
    }

    static GameObject Enemy(Transform parent, string name, bool thrower)
    {
        var go = parent ? Go(name, parent) : Prefab(name);
        Box(go, new Vector3(0, 1, 0), new Vector3(1f, 1.8f, 1f), false, "Barrier", "Enemy");
        go.AddComponent<Rigidbody>().isKinematic = true;
        Model(go.transform);
        var ai = go.AddComponent<TVNTAIController>();
        ai.movementStyle = WELROZOCharacterController.MovementStyle.TILED_WALK;
        ai.moveInterval = 1.5f;
        ai.canClimb = false;
        if (thrower)
        {
            var e = go.AddComponent<EnemyThrower>();
            e.barrel = Go("barrel", go.transform, new Vector3(0, 1, 0.8f)).transform;
            e.bullet = bulletPrefab.transform;
            e.attackTileRange = 3;
            e.bulletSpeed = 6f;
            e.Set("fireAni", "Fire");
        }
        else
        {
            var e = go.AddComponent<EnemyMelee>();
            var w = Go("weapon", go.transform, new Vector3(0, 0, Tile));
            e.attackTileRange = 1;
            e.Set("weaponCollider", Box(w, new Vector3(0, 1, 0), Vector3.one, true, null, "Damage"), "attackAni", "Attack");
        }
        return go;
    }

    // ---- levels ----

    class LevelCtx
    {
        public GameObject root;
        public Pattern pattern;
        public LevelInfo info;
        public Door door;
        public Transform start, target;
        public GroundCollider startGround;
        public readonly List<GroundCollider> buttons = new List<GroundCollider>();
        public readonly List<RotateTrap> switchTraps = new List<RotateTrap>();
        public readonly List<HiddenShooter> shooters = new List<HiddenShooter>();
        public readonly List<PhaseTransition>[] phase = { new List<PhaseTransition>(), new List<PhaseTransition>(), new List<PhaseTransition>() };
    }

    /// <summary>
    /// One level prefab from rows (top row = far end, the player steps forward = up). Each
    /// character is a tile with what stands on it; a space is a gap:
    /// . tile  S start  T target  c coin  B moves bonus  b button tile (opens the door)  D door
    /// 1-6 pot with coins, heart, moves, time, fire, enemy   ! @ # $ % ^ chest with the same
    /// K movable key  H key holder  &lt; &gt; A V sliding tiles (left, right, up, down)  X direction change
    /// M moving tile (carries movers one tile up and back)  m moving trap  R rotating trap
    /// r rotating trap started by the camera tour  h hidden shooter (fires left)  E melee enemy
    /// G thrower enemy  o score item (phase 0)  = tile of phase 1  O score item on a tile of phase 1.
    /// missions: T TargetPosition, C Coin, E RemoveBoss, K MatchKeyHolder, each with a count.
    /// </summary>
    static GameObject Level(string name, string missions, string limit, string reward, string flags, params string[] rows)
    {
        var c = new LevelCtx { root = Prefab(name) };
        c.pattern = c.root.AddComponent<Pattern>();
        c.info = c.root.AddComponent<LevelInfo>();
        for (int r = 0; r < rows.Length; r++)
            for (int x = 0; x < rows[r].Length; x++)
                if (rows[r][x] != ' ')
                    PlaceTile(c, rows[r][x], x, rows.Length - 1 - r);

        LevelInfo li = c.info;
        li.bgColor = new Color(0.3f, 0.5f, 0.8f);
        li.initalCamFOV = 30;
        foreach (string m in missions.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            li.lMissions["TCEK".IndexOf(m[0]) switch { 0 => MissionType.TargetPosition, 1 => MissionType.Coin, 2 => MissionType.RemoveBoss, _ => MissionType.MatchKeyHolder }] = int.Parse(m.Substring(1));
        if (limit != "")
        {
            li.limitationtype = limit[0] == 'M' ? LimitationType.Move : LimitationType.Time;
            li.limitationCount = int.Parse(limit.Substring(1));
        }
        if (reward != "")
        {
            li.reward = reward[0] switch { 'G' => MissionRewardType.Gold, 'D' => MissionRewardType.Diamond, 'I' => MissionRewardType.Item, _ => MissionRewardType.Character };
            li.rewardCount = reward.Length > 1 ? int.Parse(reward.Substring(1)) : 0;
            // The reward screen grants the id passed as rewardCharacterID, so an item reward names it in both.
            li.rewardCharacterID = li.reward == MissionRewardType.Character ? ItemID.chFive : ItemID.extramoves;
            li.rewardItemID = ItemID.extramoves;
        }
        li.ProtectResurrectionLevel = flags.Contains("protect");
        li.isTopViewMode = flags.Contains("top");
        li.bgmType = flags.Contains("suspense") ? BGMType.RandomSuspense : BGMType.RandomPuzzle;

        foreach (var b in c.buttons) b.levelTile = c.door;
        if (flags.Contains("tour"))
        {
            li.useCamTracking = true;
            var first = new CamTrackingData { targetPos = c.target, fieldOfView = 45, startDelay = 0.2f, movingTime = 1f, endDelay = 0.5f, action = new UnityEvent() };
            // The tour starts the rotating traps and hidden shooters that wait for it.
            foreach (var t in c.switchTraps) first.action.AddPersistentListener(t.SwitchOn);
            foreach (var s in c.shooters) first.action.AddPersistentListener(s.Switch, true);
            li.lCamtrack.Add(first);
            li.lCamtrack.Add(new CamTrackingData { targetPos = c.start, fieldOfView = 30, movingTime = 1f, endDelay = 0.2f, camDataIndex = 1, action = new UnityEvent() });
        }
        if (flags.Contains("hint")) AddHint(c);
        if (c.phase[1].Count > 0) AddPhases(c);
        return c.root;
    }

    static void PlaceTile(LevelCtx c, char ch, int x, int z)
    {
        Vector3 pos = new Vector3(x * Tile, 0, z * Tile);
        if (ch == 'M')
        {
            // A moving tile: a MovingTrap whose moving part is a tile (tagged MovingPlatform).
            var mover = Go("moving tile (" + x + "," + z + ")", c.root.transform, pos);
            var rootT = Go("root", mover.transform).transform;
            var rail = Go("rail", rootT).transform;
            var platform = Go("platform", rootT);
            platform.AddComponent<LevelTiles>().initalTileMoveTween = LevelTiles.MoveTween.None;
            Ground(platform, "MovingPlatform");
            var mt = mover.AddComponent<MovingTrap>();
            mt.Set("rail", rail, "root", rootT, "mTrap", platform.transform, "_negativeMoves", 1, "_positiveMoves", 0);
            mt._mDirection = MovingTrap.Direction.Vertical;
            mt.movePositive = false;
            mt.moveSpeed = 1.5f;
            mt.startDelay = 3f;
            mt.platformChangeDelay = 3f;
            Mini(mover, MinimapIconType.Trap).minfo.Target = platform.transform;
            return;
        }

        var tile = Go("(" + x + "," + z + ")", c.root.transform, pos);
        bool slide = "<>AV".IndexOf(ch) >= 0, env = ch == '=' || ch == 'O';
        var lt = slide ? tile.AddComponent<SlidingGroundStraight>() : tile.AddComponent<LevelTiles>();
        if (slide)
            ((SlidingGroundStraight)lt).currentDirection = new[] { SlidingGroundStraight.Direction.RIGHT_LEFT, SlidingGroundStraight.Direction.LEFT_RIGHT,
                SlidingGroundStraight.Direction.BOTTOM_TOP, SlidingGroundStraight.Direction.TOP_BOTTOM }["<>AV".IndexOf(ch)];
        lt.isStartPos = ch == 'S';
        if (ch == 'H')
        {
            tile.AddComponent<MyKeyHolder>();
            Mini(tile, MinimapIconType.KeyHolder);
        }
        var gc = Ground(tile, ch == 'b' ? "ButtonTile" : ch == 'X' ? "ChangeDirection" : slide ? "SlidingPlatform" : "Ground");
        c.pattern.levelTiles.Add(lt);
        if (ch == 'S') { c.start = tile.transform; c.startGround = gc; }
        if (ch == 'b') c.buttons.Add(gc);
        if (env)
        {
            lt.initalTileMoveTween = LevelTiles.MoveTween.None;
            c.phase[2].Add(Phase(tile));
        }

        Transform t = tile.transform;
        int pot = "123456".IndexOf(ch), chest = "!@#$%^".IndexOf(ch);
        if (ch == 'T')
        {
            var go = Go("target", t);
            Box(go, new Vector3(0, 1, 0), Vector3.one * 0.6f, true);
            Mini(go, MinimapIconType.MissionPosition);
            go.AddComponent<TargetPosition>().Set("minimapItem", go.GetComponent<MyMinimapItem>());
            c.target = go.transform;
        }
        else if (ch == 'c')
        {
            var go = Go("coin", t);
            Box(go, new Vector3(0, 1, 0), Vector3.one * 0.6f, true);
            go.AddComponent<Coin>().Set("minimapItem", Mini(go, MinimapIconType.Coin));
        }
        else if (ch == 'B')
        {
            var go = Go("moves bonus", t);
            Box(go, new Vector3(0, 1, 0), Vector3.one * 0.6f, true);
            go.AddComponent<LevelBonusItem>().Set("tItem", TreasureItemType.LimitationMove, "_itemNum", 5, "effectSpawnPos", go.transform, "mItem", Mini(go, MinimapIconType.Pot));
        }
        else if (pot >= 0)
        {
            var go = Go("pot " + (TreasureItemType)pot, t);
            Box(go, new Vector3(0, 1, 0), new Vector3(1.2f, 2f, 1.2f), false, "Barrier", "Smashable");
            var p = go.AddComponent<Pot>();
            p.hitPoint = 1;
            p.tItem = (TreasureItemType)pot;
            p._itemNum = pot == 0 ? 3 : 5;
            p.initalTileMoveTween = LevelTiles.MoveTween.None;
            p.Set("damageItem", MyPoolItem.FireDam1_1, "uiFollowTarget", go.transform, "minimapItem", Mini(go, MinimapIconType.Pot),
                "effectSpawnPos", go.transform, "summonCharacter", enemyPrefabs["Melee"]);
        }
        else if (chest >= 0)
        {
            // The chest's hit box passes hits on to it (SmashItemCollider).
            var go = Go("chest " + (TreasureItemType)chest, t);
            var box = Go("hitbox", go.transform);
            Box(box, new Vector3(0, 1, 0), new Vector3(1.2f, 2f, 1.2f), false, "Barrier", "Smashable");
            box.AddComponent<SmashItemCollider>().Set("target", go.transform);
            var anim = go.AddComponent<Animation>();
            anim.AddClip(new AnimationClip { name = "hit" }, "hit");
            anim.AddClip(new AnimationClip { name = "open" }, "open");
            var ci = go.AddComponent<ChestItem>();
            ci.hitPoint = 2;
            ci.tItem = (TreasureItemType)chest;
            ci._itemNum = 2;
            ci.initalTileMoveTween = LevelTiles.MoveTween.None;
            ci.Set("anim", anim, "hitAni", "hit", "openAni", "open", "damageItem", MyPoolItem.FireDam2_2, "uiFollowTarget", go.transform,
                "minimapItem", Mini(go, MinimapIconType.Pot), "effectSpawnPos", go.transform, "summonCharacter", enemyPrefabs["Thrower"], "initVisuableGage", true);
        }
        else if (ch == 'D')
        {
            var go = Go("door", t);
            var door = Go("leaf", go.transform);
            var d = go.AddComponent<Door>();
            d.initalTileMoveTween = LevelTiles.MoveTween.None;
            d.Set("door", door.transform, "doorCollider", Box(door, new Vector3(0, 1, 0), new Vector3(1.4f, 2f, 1.4f), false, "Barrier"), "minimapItem", Mini(go, MinimapIconType.Door));
            c.door = d;
        }
        else if (ch == 'K')
        {
            var go = Go("key", t);
            Box(go, new Vector3(0, 1, 0), new Vector3(1f, 1.8f, 1f), false, "Barrier", "Smashable");
            var mark = Go("SI_WineGlassIcon", go.transform, new Vector3(0, 2, 0)).AddComponent<MeshRenderer>();
            var k = go.AddComponent<MovableKey>();
            k.barrierLayerMask = Mask("Barrier");
            k.groundLayerMask = Mask("Ground");
            k.Set("markRender", mark, "mapItem", Mini(go, MinimapIconType.MovableKey), "moveTime", 0.3f);
        }
        else if (ch == 'm')
        {
            var go = Go("moving trap", t);
            var rootT = Go("root", go.transform).transform;
            var trap = Go("spikes", rootT);
            Box(trap, new Vector3(0, 0.75f, 0), new Vector3(1f, 1.5f, 1f), true, null, "Damage");
            go.AddComponent<MovingTrap>().Set("rail", Go("rail", rootT).transform, "root", rootT, "mTrap", trap.transform, "_positiveMoves", 1, "_negativeMoves", 1,
                "moveSpeed", 2f, "platformChangeDelay", 0.5f);
        }
        else if (ch == 'R' || ch == 'r')
        {
            var go = Go("rotating trap", t);
            var trap = Go("trap", go.transform);
            Box(Go("blade", trap.transform, new Vector3(Tile, 0, 0)), new Vector3(0, 0.75f, 0), new Vector3(1f, 1.5f, 0.6f), true, null, "Damage");
            var rt = go.AddComponent<RotateTrap>();
            rt.isAutoStart = ch == 'R';
            rt.initalTileMoveTween = LevelTiles.MoveTween.None;
            rt.Set("trap", trap.transform, "interval", 1.5f, "rotateAngleStep", 2);
            if (ch == 'r') c.switchTraps.Add(rt);
        }
        else if (ch == 'h')
        {
            var go = Go("hidden shooter", t);
            var rot = Go("rotate", go.transform);
            rot.transform.localRotation = Quaternion.Euler(0, -90, 0);
            var hs = go.AddComponent<HiddenShooter>();
            hs.bullet = bulletPrefab.transform;
            hs.bulletDistance = 4f;
            hs.Set("rotateRoot", rot.transform, "barrel", Go("barrel", rot.transform, new Vector3(0, 1, 0.8f)).transform, "intervalTime", 2f, "_direction", HiddenShooter.Direction.LEFT);
            c.shooters.Add(hs);
        }
        else if (ch == 'E' || ch == 'G')
            Enemy(t, ch == 'E' ? "melee enemy" : "thrower enemy", ch == 'G');
        else if (ch == 'o' || ch == 'O')
        {
            var go = Go("score item", t);
            Box(go, new Vector3(0, 1, 0), Vector3.one * 0.6f, true);
            var star = go.AddComponent<ScoreStarItem>();
            star.pTrans = Phase(go);
            c.phase[ch == 'o' ? 0 : 1].Add(star.pTrans);
        }
    }

    static GroundCollider Ground(GameObject tile, string tag)
    {
        var g = Go("ground", tile.transform);
        var box = Box(g, new Vector3(0, -0.5f, 0), new Vector3(Tile, 1f, Tile), false, "Ground", tag);
        var gc = g.AddComponent<GroundCollider>();
        gc.levelTile = tile.GetComponent<LevelTiles>();
        gc.bCollider = box;
        return gc;
    }

    static PhaseTransition Phase(GameObject go)
    {
        var p = go.GetComponent<PhaseTransition>() ?? go.AddComponent<PhaseTransition>();
        p.SetItem();
        return p;
    }

    static void AddPhases(LevelCtx c)
    {
        var mgr = c.root.AddComponent<InfinityModePhaseManager>();
        var items = new InfinityModePhaseManager.DPGroup();
        var envs = new InfinityModePhaseManager.DPGroup();
        for (int i = 0; i < 3; i++)
        {
            var g = Go(i < 2 ? "phase " + i + " items" : "phase 1 tiles", c.root.transform).AddComponent<PhaseTransitionGroup>();
            g.lPhaseItems = c.phase[i];
            if (i < 2) items[i] = g; else envs[0] = g;
        }
        mgr.Set("lPhaseItemGroup", items, "lPhaseEnvironmentGroup", envs, "startGround", c.startGround);
    }

    /// <summary>A hint sequence: tap the forward button, then a marker over the target.</summary>
    static void AddHint(LevelCtx c)
    {
        var proxy = c.target.gameObject.AddComponent<HintActionProxy>();
        proxy.Set("_proxyType", HintActionType.MethodCall, "uEvent", new UnityEvent[0]);
        var move = new HintTarget { htype = HintType.WaitAction, _Action = HintActionType.BtnOnClick };
        move.Set("_isUIHintTarget", true, "uiHintTarget", UIHintTargetType.ForwardBtn, "hintMarker", MyUIItemType.HudText, "spriteIcon", "questionmark", "lblmessageKey", "hint_move");
        var look = new HintTarget { htype = HintType.JustDisplay, _Action = HintActionType.MethodCall, waitDisplayTime = 2f };
        look.Set("hintActionTarget", proxy, "hint3dMarker", MyPoolItem.HintArrow3D, "hintMarkTarget", c.target, "offsetMarker", new Vector3(0, 2, 0));
        var ha = Go("hint", c.root.transform).AddComponent<HintAction>();
        ha.lTargets = new List<HintTarget> { move, look };
        ha.Set("isOnStart", true, "autostartDelay", 0.5f, "isOnce", true, "saveKey", "hint_first_level");
    }

    static void BuildLevels()
    {
        var episode = new List<GameObject>
        {
            Level("Level01", "T1 C2", "", "G100", "hint", ".T.", ".c.", ".c.", ".S."),
            Level("Level02", "T1 C3", "M15", "D20", "", "2.T", "...", "314", ".S."),
            Level("Level03", "T1 C2", "T90", "I2", "", ".T.", ".D.", "b.!", "$S."),
            Level("Level04", "K2", "M40", "G200", "", "H...H", ".....", ".K.K.", ".....", "..S.."),
            Level("Level05", "T1", "", "D30", "top", "T....", "...X.", "..>..", ".A...", ".S..."),
            Level("Level06", "T1", "", "G150", "", ".T.", "...", "   ", ".M.", ".S."),
            Level("Level07", "T1", "T120", "C", "tour suspense", "..T..", "R.r.h", "..m..", "5...%", "..S.."),
            Level("Level08", "E2", "", "", "protect suspense", "E...G", ".....", ".6.^.", "..S.."),
            Level("Level09", "T1", "M4", "G50", "", ".T", ".B", "..", "S."),
            Level("Level10", "T1 C3", "", "G50", "", "cT", "c.", "cS"),
        };
        for (int i = 11; i <= 15; i++)
            episode.Add(Level("Level" + i, "T1", "", "G50", "", ".T", "..", "S."));
        for (int i = 0; i < episode.Count; i++)
            Resources.Register(EpisodePath + "/" + episode[i].name, episode[i]);

        Resources.Register("Levels/A/ModeA", Level("ModeA", "C0", "", "", "", "O=O", "o.o", "...", ".S."));
        Resources.Register("Levels/B/ModeB", Level("ModeB", "C0", "M30", "", "", "O=O", "o.o", ".m.", ".S."));
        Resources.Register("Levels/C/ModeC", Level("ModeC", "C0", "T60", "", "suspense", "=O=", "o.o", "...", ".S."));
        Resources.Register("Levels/D/ModeD", Level("ModeD", "C0", "", "", "suspense", "OO=", "o.o", "..E", "S.."));
    }
}
