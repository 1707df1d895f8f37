// Test helpers: a fresh save folder per test, the game's static state as at process start, the
// example's scenes started on that folder, and taps, keys and waits through the example's console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
    protected readonly string save = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    // The game's static fields (events, flags, filters) as before any scene ran: each test starts
    // from them, as a fresh process would.
    static readonly List<(FieldInfo f, object v)> statics = typeof(SessionManager).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();

    protected Game() { StoreBilling.PaidForTest = false; }

    static void Fresh()
    {
        EngineHost.Reset();
        foreach (var (f, v) in statics)
            f.SetValue(null, v is ICollection && !(v is Array) ? Activator.CreateInstance(v.GetType()) : v);
    }

    public void Dispose()
    {
        StoreBilling.PaidForTest = false;
        var errors = EngineHost.Errors.ToList();
        EngineHost.Reset();
        try { Directory.Delete(save, true); } catch (IOException) { }
        Assert.True(errors.Count == 0, "the game logged errors:\n" + string.Join("\n", errors.Take(3)));
    }

    protected static CurrentUser User => ProfileAssistant.main.currentUser;
    protected static CurrentUser Saved => UserProfileUtils.ReadProfileFromDevice();
    protected static string Page => UIAssistant.main.GetCurrentPage();
    protected static SessionManager Session => SessionManager.main;
    protected static int Level => GameConsole.UserLevel(User);

    /// <summary>Starts the game on this test's save folder and waits for the first page.</summary>
    protected void Launch(SystemLanguage lang = SystemLanguage.English, string page = "AdvantureMenu")
    {
        Fresh();
        GameWorld.Setup(save, lang);
        GameWorld.Start();
        if (lang != SystemLanguage.Korean) Idle(page);
    }

    protected static void Wait(float s) { EngineHost.RunFor(s, 0.05f); }

    protected static void WaitFor(Func<bool> done, float max = 20)
    {
        for (float t = 0; !done(); t += 0.05f)
        {
            Assert.True(t < max, "timed out; state:\n" + GameConsole.State() + string.Join("\n", EngineHost.Errors));
            EngineHost.Frame(0.05f);
        }
    }

    /// <summary>Waits until the page is shown and no panel animates.</summary>
    protected static void Idle(string page)
    {
        WaitFor(() => UIAssistant.main && Page == page && CPanel.uiAnimation == 0 && !UIAssistant.ProtectChangePage);
    }

    protected static string Do(string command)
    {
        string r = GameConsole.Execute(command);
        Assert.DoesNotContain("is not shown", r);
        Assert.DoesNotContain("not interactable", r);
        Assert.DoesNotContain(" named ", r);
        return r;
    }

    protected static void Tap(params string[] names) { foreach (var n in names) Do("tap " + n); }

    protected static void Key(string k) { Do("key " + k); Do("keyup " + k); }

    /// <summary>Marks levels 0..n-1 cleared (as earlier clears would have) before the list is shown.</summary>
    protected static void Cleared(int n)
    {
        for (int i = 0; i < n; i++) User.SaveEpisodeScore(i, 30);
        ProfileAssistant.main.SaveOnDevice();
    }

    /// <summary>From the main menu or the level list: then level n's button (1-based), until play starts.</summary>
    protected static void Play(int n, bool untilPlay = true)
    {
        if (Page != "LevelListUI") Tap("Play");
        Idle("LevelListUI");
        var b = EngineHost.AllGameObjects.First(g => g.name == "Level" + n).GetComponent<LevelButton>();
        while (!b.gameObject.activeInHierarchy) { Tap("EpisodeRight"); Idle("LevelListUI"); }
        Tap("Level" + n);
        if (!untilPlay) return;
        WaitFor(() => Session.startGame && Session.isPlaySession);
        Wait(1); // a level's hint starts 0.5 s into play
    }

    protected static (int x, int z) Cell
    {
        get
        {
            var l = Session.curLevelPattern.transform.InverseTransformPoint(Session.pCtrl.mTrans.position);
            return (Mathf.RoundToInt(l.x / GameWorld.Tile), Mathf.RoundToInt(l.z / GameWorld.Tile));
        }
    }

    protected static float Mission(MissionType m) => LevelManager.main.GetSessionMissionNum(m);
}
