// The start: builds the game's scenes (GameWorld), loads the intro scene and runs commands from
// standard input or from a file: tap NAME, toggle NAME, pick NAME INDEX, key KEY, keyup KEY,
// wait SECONDS, dialog yes|no, show (plus drag DX DY and pinch D for the camera, pause for the
// application going to the background). After each command it prints the state.
// Options: [script] [--save DIR] [--lang Korean] [--seed N]; env GAME_SAVE_DIR, GAME_LANGUAGE, GAME_SEED.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using WELROZO;

public static class Program
{
    public static int Main(string[] args)
    {
        string script = null, save = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save";
        string lang = Environment.GetEnvironmentVariable("GAME_LANGUAGE") ?? "English";
        string seed = Environment.GetEnvironmentVariable("GAME_SEED");
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
            else if (args[i] == "--lang" && i + 1 < args.Length) lang = args[++i];
            else if (args[i] == "--seed" && i + 1 < args.Length) seed = args[++i];
            else script = args[i];
        }
        GameWorld.Setup(save, Enum.Parse<SystemLanguage>(lang, true));
        if (seed != null) UnityEngine.Random.InitState(int.Parse(seed));
        GameWorld.Start();
        Console.Write(GameConsole.Report());
        TextReader input = script == null ? Console.In : new StreamReader(script);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (script != null) Console.WriteLine("> " + line);
            Console.Write(GameConsole.Execute(line));
            if (line == "quit" || Application.quitRequested) break;
        }
        return 0;
    }
}

/// <summary>Runs a player's command on the built game and describes what it shows.</summary>
public static class GameConsole
{
    public const float InputTime = 0.5f;

    public static string Execute(string line)
    {
        var w = new StringBuilder();
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = a.Length > 1 ? a[1] : "";
        switch (a[0].ToLowerInvariant())
        {
            case "tap":
            case "toggle":
                var sel = Shown<Selectable>(arg, w);
                if (sel != null && !sel.IsInteractable()) w.AppendLine("  (" + arg + " is not interactable)");
                if (sel is Button b) b.OnPointerClick(null);
                else if (sel is Toggle tg) tg.OnPointerClick(null);
                else if (sel != null) w.AppendLine("  " + arg + " is not a button or toggle");
                EngineHost.RunFor(InputTime);
                break;
            case "pick":
                var d = Shown<Dropdown>(arg, w);
                if (d != null && d.IsInteractable()) d.value = int.Parse(a[2]);
                EngineHost.RunFor(InputTime);
                break;
            case "key":
            case "keyup":
                Input.SetKey(Key(arg), a[0].ToLowerInvariant() == "key");
                EngineHost.RunFor(InputTime);
                break;
            case "wait":
                EngineHost.RunFor(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "dialog":
                bool yes = arg.ToLowerInvariant() == "yes";
                if (AndroidDialog.Pending != null) AndroidDialog.Answer(yes ? AndroidDialogResult.YES : AndroidDialogResult.NO);
                else if (SavesUIOpen) SavedGames.AnswerUI(yes ? SavedGames.Snapshots.Values.OrderByDescending(x => x.meta.LastModifiedTimestamp).Select(x => x.meta.Title).FirstOrDefault() : null);
                else w.AppendLine("  no dialog is open");
                EngineHost.RunFor(InputTime);
                break;
            case "pause":
                EngineHost.Pause(true);
                EngineHost.Frame();
                EngineHost.Pause(false);
                EngineHost.RunFor(InputTime);
                break;
            case "drag":
                Touches(new Vector2(float.Parse(a[1]), float.Parse(a[2])), 0f);
                break;
            case "pinch":
                Touches(Vector2.zero, float.Parse(arg));
                break;
            case "show":
                w.Append(Screen());
                break;
            case "quit":
                break;
            default:
                w.AppendLine("  commands: tap NAME, toggle NAME, pick NAME INDEX, key KEY, keyup KEY, wait SECONDS, dialog yes|no, show, drag DX DY, pinch D, pause");
                break;
        }
        return w.Append(Report()).ToString();
    }

    static KeyCode Key(string k)
    {
        switch (k.ToLowerInvariant())
        {
            case "up": return KeyCode.UpArrow;
            case "down": return KeyCode.DownArrow;
            case "left": return KeyCode.LeftArrow;
            case "right": return KeyCode.RightArrow;
            case "alt": return KeyCode.LeftAlt;
        }
        return Enum.Parse<KeyCode>(k, true);
    }

    /// <summary>One finger moving by delta, or two fingers spreading by spread pixels, over 10 frames.</summary>
    static void Touches(Vector2 delta, float spread)
    {
        Vector2 p0 = new Vector2(400, 800), p1 = new Vector2(700, 800);
        for (int i = 0; i <= 10; i++)
        {
            Vector2 d = delta / 10f, s = new Vector2(spread / 20f, 0);
            var phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
            var t0 = new Touch { fingerId = 0, position = p0 + d * i - s * i, deltaPosition = i == 0 ? Vector2.zero : d - s, phase = phase };
            var t1 = new Touch { fingerId = 1, position = p1 + s * i, deltaPosition = i == 0 ? Vector2.zero : s, phase = phase };
            if (spread == 0f) Input.SetTouches(t0); else Input.SetTouches(t0, t1);
            EngineHost.Frame();
        }
        Input.SetTouches();
        EngineHost.RunFor(InputTime);
    }

    static T Shown<T>(string name, StringBuilder w) where T : Component
    {
        var all = EngineHost.AllGameObjects.Where(g => g.name == name && g.GetComponent<T>() != null).ToList();
        var go = all.FirstOrDefault(g => g.activeInHierarchy);
        if (go == null) w.AppendLine(all.Count == 0 ? "  no " + typeof(T).Name + " named " + name : "  " + name + " is not shown");
        return go ? go.GetComponent<T>() : null;
    }

    // ---- what the game shows ----

    static GooglePlaySavedGamesManager SavedGames { get { return SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance; } }
    static bool SavesUIOpen { get { return SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.HasInstance && SavedGames.IsUIOpen; } }

    static int errors, messages, shares, ads, analytics;
    static string url, dialog;
    static bool banner;

    /// <summary>Forgets earlier events (a new game, as after EngineHost.Reset).</summary>
    public static void Mark()
    {
        errors = EngineHost.Errors.Count;
        messages = AndroidMessage.Shown.Count;
        shares = AndroidSocialGate.Shared.Count;
        ads = Advertisement.shown.Count;
        analytics = SA.AndroidNative.Firebase.Analytics.Events.Count;
        url = Application.lastOpenedURL;
        banner = Advertisement.Banner.isShown;
        dialog = null;
    }

    /// <summary>New events since the last report, then the state line(s).</summary>
    public static string Report()
    {
        var w = new StringBuilder();
        for (; errors < EngineHost.Errors.Count; errors++) w.AppendLine("  ERROR " + EngineHost.Errors[errors].Split('\n')[0]);
        for (; messages < AndroidMessage.Shown.Count; messages++) w.AppendLine("  message: " + AndroidMessage.Shown[messages].Title + " - " + AndroidMessage.Shown[messages].Message);
        for (; shares < AndroidSocialGate.Shared.Count; shares++) w.AppendLine("  shared: " + AndroidSocialGate.Shared[shares].Message.Replace("\n", " ") + ((object)AndroidSocialGate.Shared[shares].Image != null ? " [screenshot]" : ""));
        for (; ads < Advertisement.shown.Count; ads++) w.AppendLine("  ad shown: " + Advertisement.shown[ads]);
        var ev = SA.AndroidNative.Firebase.Analytics.Events;
        for (; analytics < ev.Count; analytics++) w.AppendLine("  analytics: " + ev[analytics].Key);
        if (Application.lastOpenedURL != url) w.AppendLine("  opened " + (url = Application.lastOpenedURL));
        if (Advertisement.Banner.isShown != banner) w.AppendLine("  banner " + ((banner = Advertisement.Banner.isShown) ? "shown" : "hidden"));
        string dlg = AndroidDialog.Pending == null ? null : AndroidDialog.Pending.Title + " - " + AndroidDialog.Pending.Message;
        if (dlg == null && SavesUIOpen) dlg = "saved games - load the newest (yes) or make a new save (no)";
        if (dlg != dialog && dlg != null) w.AppendLine("  dialog: " + dlg + " (dialog yes|no)");
        dialog = dlg;
        return w.Append(State()).ToString();
    }

    public static string State()
    {
        if (!UIAssistant.main)
        {
            var intro = UnityEngine.Object.FindObjectOfType<IntroSceneManager>();
            if (!intro) return "[loading]\n";
            var terms = GameObject.Find("TermsOfUse");
            return terms ? "[intro] terms of use (tap Agree)\n" : "[intro] loading " + GameObject.Find("LoadingText")?.GetComponent<Text>().text + "\n";
        }
        var u = ProfileAssistant.main.currentUser;
        var pm = PlayerManager.main;
        var w = new StringBuilder();
        w.AppendFormat("[{0}{10}] gold {1} diamond {2} life {3}/{4} | exp {5} player Lv {6} ({7:0}%) | level {8} | hero {9}\n",
            UIAssistant.main.GetCurrentPage(), u[ItemID.gold], u[ItemID.diamond], u[ItemID.life], u[ItemID.lifeslot],
            pm.playerExp, pm.playerLevel, pm.curLevelPercent, UserLevel(u), pm.selectedCharacterIndex, UIAssistant.ProtectChangePage || CPanel.uiAnimation > 0 ? ", busy " + CPanel.uiAnimation : "");
        var sm = SessionManager.main;
        var li = LevelManager.CurLevelInfo;
        if (sm.isOnGame && li)
        {
            var lm = LevelManager.main;
            w.AppendFormat("  {0} level {1}", lm.curLevelType, sm.curLevel + 1);
            bool warn = (bool)typeof(LimitationDisplay).GetField("isWarning", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            if (li.limitationtype == LimitationType.Move) w.Append(" | moves " + sm.movesCount + (warn ? " (warning)" : ""));
            if (li.limitationtype == LimitationType.Time) w.Append(" | time " + sm.timeLeft + (warn ? " (warning)" : ""));
            w.Append(" | missions");
            foreach (var m in lm.GetMissionCount()) w.AppendFormat(" {0} {1}/{2}", m.Key, m.Value, lm.GetCurLevelMission(m.Key));
            if (lm.curLevelType != LevelType.Episode && InfinityModePhaseManager.main)
                w.AppendFormat(" | phase {0} score {1}", InfinityModePhaseManager.main.displayPhaseIndex, lm.GetCurLevelScore());
            var p = sm.pCtrl;
            if (p)
            {
                var c = Cell(p.mTrans.position);
                w.AppendFormat(" | player at ({0},{1}) lives {2}{3}{4}", c.x, c.y, p.lives, (bool)Get(p, "isDead") ? " dead" : "", p.invincible ? " shielded" : "");
            }
            w.AppendFormat(" | {0}s\n", sm.sessionTime);
        }
        return w.ToString();
    }

    static object Get(object o, string f) { return GameWorld.Get(o, f); }

    // CurrentUser.level is internal to the game's assembly.
    public static int UserLevel(CurrentUser u)
    {
        return (int)typeof(CurrentUser).GetProperty("level", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(u);
    }

    static (int x, int y) Cell(Vector3 world)
    {
        var pat = SessionManager.main.curLevelPattern;
        Vector3 l = pat ? pat.transform.InverseTransformPoint(world) : world;
        return (Mathf.RoundToInt(l.x / GameWorld.Tile), Mathf.RoundToInt(l.z / GameWorld.Tile));
    }

    /// <summary>The shown panels' buttons, toggles, labels and marks, and the level map in play.</summary>
    public static string Screen()
    {
        var w = new StringBuilder();
        if (!UIAssistant.main) return w.ToString();
        foreach (var p in UIAssistant.main.panels)
        {
            if (!p || !p.gameObject.activeInHierarchy) continue;
            var items = new List<string>();
            Describe(p.transform, items, true);
            w.AppendLine("  " + p.name + ": " + string.Join("  ", items));
        }
        foreach (var extra in new Component[] { TipManager.main, MyUIItemPoolManager.main })
        {
            var items = new List<string>();
            if (extra) Describe(extra.transform, items, true);
            if (items.Count > 0) w.AppendLine("  " + extra.name + ": " + string.Join("  ", items));
        }
        var sm = SessionManager.main;
        if (sm.isOnGame && sm.curLevelPattern)
        {
            var ui = MyUIController.main;
            var cam = (Camera)Get(ui, "mapCamera");
            w.AppendFormat("  camera: view {0}{1}, field of view {2:0.#}, target offset {3}{4}\n", ui.curCamDataIndex, (bool)Get(ui, "isTopView") ? " (top view)" : "",
                cam.fieldOfView, ((Transform)Get(ui, "camTarget")).localPosition, ui.isTracking ? ", touring" : "");
            w.Append("  minimap: " + string.Join(", ", sm.minimap.Items.Where(i => i && i.Icon).GroupBy(i => i.Icon.name.Replace("minimap_", ""))
                .Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : ""))) + "\n");
            w.Append(Map(sm.curLevelPattern));
        }
        return w.ToString();
    }

    static void Describe(Transform t, List<string> items, bool top)
    {
        if (!top && t.GetComponent<CPanel>()) return;
        foreach (Transform c in t)
        {
            if (!c.gameObject.activeInHierarchy || c.GetComponent<CPanel>()) continue;
            var b = c.GetComponent<Button>();
            var txt = c.GetComponent<Text>();
            if (c.GetComponent<Toggle>()) items.Add("<" + c.name + (c.GetComponent<Toggle>().isOn ? " on>" : " off>"));
            else if (c.GetComponent<Dropdown>())
            {
                var d = c.GetComponent<Dropdown>();
                items.Add("<" + c.name + ": " + string.Join("/", d.options.Select(o => o.text)) + " = " + (d.value < d.options.Count ? d.options[d.value].text : "") + ">");
            }
            else if (c.GetComponent<Slider>()) items.Add(c.name + "=" + c.GetComponent<Slider>().value.ToString("0.##"));
            else if (c.GetComponent<ScrollRect>()) items.Add(c.name + " scrolled to " + c.GetComponent<ScrollRect>().verticalNormalizedPosition.ToString("0.##") + ":");
            else if (b)
            {
                var inner = new List<string>();
                Describe(c, inner, false);
                items.Add("[" + c.name + (b.IsInteractable() ? "" : " (off)") + (inner.Count > 0 ? ": " + string.Join(" ", inner) : "") + "]");
                continue;
            }
            else if (txt && !string.IsNullOrEmpty(txt.text)) items.Add(c.name + " \"" + txt.text.Replace("\n", " ") + "\"");
            else if (c.GetComponents<Component>().Length == 1 && c.childCount == 0) items.Add("*" + c.name);
            Describe(c, items, false);
        }
    }

    static string Map(Pattern pat)
    {
        var cells = new Dictionary<(int x, int y), char>();
        foreach (var g in pat.GetComponentsInChildren<GroundCollider>())
        {
            var c = Cell(g.mTrans.position);
            char ch = g.CompareTag("ButtonTile") ? 'b' : g.CompareTag("ChangeDirection") ? 'X' : g.CompareTag("SlidingPlatform") ? '~' : g.CompareTag("MovingPlatform") ? 'M' : '.';
            if (g.levelTile && g.levelTile.GetComponent<MyKeyHolder>()) ch = 'H';
            foreach (Transform o in g.levelTile ? g.levelTile.transform : g.transform)
            {
                if (!o.gameObject.activeInHierarchy) continue;
                string n = o.name;
                if (n == "target") ch = 'T';
                else if (n == "coin") ch = 'c';
                else if (n == "score item") ch = 'o';
                else if (n == "moves bonus") ch = 'B';
                else if (n.StartsWith("pot")) ch = 'p';
                else if (n.StartsWith("chest")) ch = o.GetComponentInChildren<BoxCollider>() ? 'h' : ch;
                else if (n == "door" && o.GetComponentInChildren<BoxCollider>().enabled) ch = 'D';
                else if (n.Contains("trap")) ch = 'x';
                else if (n == "hidden shooter") ch = 's';
            }
            cells[c] = ch;
        }
        foreach (var f in UnityEngine.Object.FindObjectsOfType<MyAutoDespawn>()) if (f.gameObject.activeInHierarchy) cells[Cell(f.transform.position)] = 'f';
        foreach (var k in UnityEngine.Object.FindObjectsOfType<MovableKey>()) cells[Cell(k.transform.position)] = 'K';
        foreach (var e in UnityEngine.Object.FindObjectsOfType<TVNTAIController>())
            if (e.gameObject.activeInHierarchy) cells[Cell(e.mTrans.position)] = 'E';
        var p = SessionManager.main.pCtrl;
        if (p && p.gameObject.activeInHierarchy) cells[Cell(p.mTrans.position)] = 'P';
        if (cells.Count == 0) return "";
        int x0 = cells.Keys.Min(c => c.x), x1 = cells.Keys.Max(c => c.x), z0 = cells.Keys.Min(c => c.y), z1 = cells.Keys.Max(c => c.y);
        var w = new StringBuilder("  map (P player, E enemy, K key, T target, c coin, p pot, h chest, D door, b button, H holder, ~ slide, X turn, M moving, x trap, f fire, o score):\n");
        for (int z = z1; z >= z0; z--)
        {
            w.Append("    ");
            for (int x = x0; x <= x1; x++) w.Append(cells.TryGetValue((x, z), out char ch) ? ch : ' ');
            w.AppendLine();
        }
        return w.ToString();
    }
}
