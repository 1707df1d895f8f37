using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Interstitials by Project's rules: none below startAdLevel, interstitialSkipCount requests
/// skipped between shows, and at least ad_show_min_delay minutes between shows.
/// </summary>
public class AdAssistant : MonoBehaviour
{
    public static AdAssistant main;
    public string gameId = string.Empty;
    public bool testMode;
    public string interstitialPlacement = "video";
    public string bannerPlacement = "banner";

    int skipped;
    float nextShowTime;

    void Awake()
    {
        main = this;
        Advertisement.Initialize(gameId, testMode);
    }

    // levelClear: true after a clear, false after a restart or a quit; the rules are the same.
    public void ShowInterstitialAd(bool levelClear)
    {
        Project p = Project.main;
        if (ProfileAssistant.main.currentUser.level < p.startAdLevel) return;
        if (skipped < p.interstitialSkipCount)
        {
            skipped++;
            return;
        }
        if (Time.unscaledTime < nextShowTime) return;
        Advertisement.Show(interstitialPlacement);
        skipped = 0;
        nextShowTime = Time.unscaledTime + p.ad_show_min_delay * 60f;
    }

    public TimeSpan GetRemainTime()
    {
        return TimeSpan.FromSeconds(Math.Max(0f, nextShowTime - Time.unscaledTime));
    }

    public void ShowMiddleBanner()
    {
        Advertisement.Banner.SetPosition(BannerPosition.CENTER);
        Advertisement.Banner.Show(bannerPlacement);
    }

    public void HideMiddleBanner()
    {
        Advertisement.Banner.Hide();
    }
}
