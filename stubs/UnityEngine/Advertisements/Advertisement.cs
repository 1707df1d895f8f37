// Stand-in for UnityEngine.Advertisements (Unity Ads): shows nothing. Initialize marks it ready,
// Show records the placement in the static `shown` list (nothing before Initialize); the banner
// keeps whether it is shown.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum BannerPosition { TOP_LEFT, TOP_CENTER, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT, CENTER }

    public static class Advertisement
    {
        public static readonly List<string> shown = new List<string>();

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false) { isInitialized = true; }

        public static void Show(string placementId)
        {
            if (isInitialized) shown.Add(placementId ?? "");
        }

        public static class Banner
        {
            public static bool isShown { get; private set; }

            public static void SetPosition(BannerPosition bannerPosition) { }
            public static void Show(string placementId)
            {
                if (!isInitialized) return;
                isShown = true;
            }
            public static void Hide(bool destroy = false) { isShown = false; }
        }
    }
}
