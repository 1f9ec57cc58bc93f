// Stands in for Unity Analytics (custom events, recorded in Analytics.Events and written to the
// log) and Unity Remote Settings (values none unless set with SetFloat by the host or a test).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static void CustomEvent(string eventName, IDictionary<string, object> eventData)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(eventName, eventData));
            Debug.Log("Analytics event " + eventName + (eventData == null ? "" : " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}"));
        }
    }
}

namespace UnityEngine
{
    public static class RemoteSettings
    {
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public static event Action Updated;

        public static float GetFloat(string key, float defaultValue) { return floats.TryGetValue(key, out var value) ? value : defaultValue; }

        public static bool HasKey(string key) { return floats.ContainsKey(key); }

        public static void SetFloat(string key, float value)
        {
            floats[key] = value;
            Updated?.Invoke();
        }
    }
}
