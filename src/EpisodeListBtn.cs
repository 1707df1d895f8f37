using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One episode's grid of LevelButtons: episode i holds levels i * n to i * n + n - 1 for n
/// buttons; slots past the last level get -1. The statics find and focus the episode of a level.
/// </summary>
public class EpisodeListBtn : MonoBehaviour
{
    public static Action<int> OnChangeEpisode = (i) => { };
    public static int curFocuseGroupIndex = -1;
    private static List<EpisodeListBtn> episodes = new List<EpisodeListBtn>();

    public int episodeIndex;
    [SerializeField]
    private LevelButton[] levelButtons;
    private bool isStarted = false;

    private void Awake()
    {
        episodes.Add(this);
    }

    private void OnDestroy()
    {
        episodes.Remove(this);
    }

    private void Start()
    {
        isStarted = true;
        Refresh();
    }

    private void OnEnable()
    {
        if (isStarted)
            Refresh();
    }

    private int FirstLevel
    {
        get { return episodeIndex * levelButtons.Length; }
    }

    private bool HasLevel(int level)
    {
        return level >= FirstLevel && level < FirstLevel + levelButtons.Length;
    }

    public void Refresh()
    {
        int count = LevelManager.main.EpisodeLevelCount();
        for (int i = 0; i < levelButtons.Length; i++)
        {
            int level = FirstLevel + i;
            levelButtons[i].SetData(level < count ? level : -1);
        }
    }

    private static int GetEpisodeIndex(int level)
    {
        EpisodeListBtn e = episodes.Find(x => x && x.HasLevel(level));
        return e ? e.episodeIndex : -1;
    }

    /// <summary>
    /// The episode holding the level to play next (the last level once all are cleared), or -1.
    /// </summary>
    public static int CheckFocusIndex()
    {
        int count = LevelManager.main.EpisodeLevelCount();
        int level = count - 1;
        for (int i = 0; i < count; i++)
        {
            if (LevelButton.IsItCurrentLevel(i))
            {
                level = i;
                break;
            }
        }
        return GetEpisodeIndex(level);
    }

    /// <summary>
    /// Refreshes the shown buttons (hidden episodes refresh when enabled) and focuses the episode
    /// that holds level.
    /// </summary>
    public static void SetCurLevel(int level)
    {
        episodes.ForEach(x => { if (x && x.gameObject.activeInHierarchy) x.Refresh(); });
        int index = GetEpisodeIndex(level);
        if (index == -1)
            return;
        curFocuseGroupIndex = index;
        OnChangeEpisode(index);
    }
}
