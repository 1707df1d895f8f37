/*
 * Keeps game-wide tuning values for costs, lives, ads and rewards on one scene object, with a
 * static per-frame hook.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Project : MonoBehaviour
{
    public static Project main;
    public int refilling_time = 15;
    public float music_volume_max = 0.4f;
    public int ad_show_min_delay = 3;
    public string ios_AppID = string.Empty;
    public int Limitation_Cost = 500;
    public int IncreaseLimitationMove = 100;
    public int IncreaseLimitationTime = 100;
    public int ResurrectionIncreaseLimitationMove = 100;
    public int ResurrectionIncreaseLimitationTime = 100;
    public int ResurrectionCost = 500;
    public int LevelClearCost = 100;
    public int Hint_Cost = 50;
    public int ShieldCost = 300;
    public float defaultShieldTime = 5f;
    public readonly int DefaultLive = 3;
    public int MaxLifeSlot = 8;
    public int rate_min_level = 30;
    public int interstitialSkipCount = 2;
    public int startAdLevel = 5;
    public List<SpinWheelReward> spinWheelRewards = new List<SpinWheelReward>();


    /// <summary>
    /// Starts as an empty delegate so update() can run with no subscribers; other code adds
    /// handlers with +=.
    /// </summary>
    public static Action update = delegate {
    };
    void Awake()
    {
        // The last Project to wake becomes main.
        main = this;
    }

    void Update()
    {
        update();
    }
}
