// Stand-in for Android Native's SA.AndroidNative.Firebase.Analytics: records the logged events.
using System.Collections.Generic;

namespace SA.AndroidNative.Firebase
{
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static void Init() { }

        public static void LogEvent(string name, Dictionary<string, object> data)
        {
            // Kept only in Events here; the plugin sends events to Firebase.
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, data));
        }
    }
}
