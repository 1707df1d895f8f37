// Stand-in for UnityEngine.Analytics: CustomEvent records each event (name and data) in the static
// `events` list; nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();


        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData != null ? new Dictionary<string, object>(eventData) : null));
            return AnalyticsResult.Ok;
        }
    }
}
