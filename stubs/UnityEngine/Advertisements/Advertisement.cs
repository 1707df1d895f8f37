// Stand-in for UnityEngine.Advertisements (Unity Ads): shows nothing. Initialize marks it ready,
// Show records the placement in the static `shown` list and answers the callback with Finished at
// once (Failed before Initialize); the banner keeps whether it is shown, which one and where.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public enum BannerPosition { TOP_LEFT, TOP_CENTER, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT, CENTER }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static readonly List<string> shown = new List<string>();

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false) { isInitialized = true; }

        public static void Show(string placementId) { Show(placementId, null); }
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult r = ShowResult.Failed;
            if (isInitialized)
            {
                shown.Add(placementId ?? "");
                r = ShowResult.Finished;
            }
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(r);
        }

        public static class Banner
        {
            public static bool isShown { get; private set; }
            public static string placementId { get; private set; }
            public static BannerPosition position { get; private set; } = BannerPosition.BOTTOM_CENTER;

            public static void SetPosition(BannerPosition bannerPosition) { position = bannerPosition; }
            public static void Show(string placementId)
            {
                if (!isInitialized) return;
                Banner.placementId = placementId;
                isShown = true;
            }
            public static void Hide(bool destroy = false) { isShown = false; }
        }
    }
}
