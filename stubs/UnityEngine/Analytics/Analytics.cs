// Stand-in for UnityEngine.Analytics: CustomEvent takes a named event and sends nothing.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            // eventData is never checked here, while Unity's can refuse it with TooManyItems or
            // SizeLimitReached.
            return AnalyticsResult.Ok;
        }
    }
}
