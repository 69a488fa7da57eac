// Stand-in for Unity Analytics (UnityEngine.Analytics): nothing is sent anywhere; each custom event is
// logged and kept in Analytics.SentEvents (stand-in only, for tests to read).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        // Stand-in only: every event received, as its name and a copy of its data.
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> SentEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> data = new Dictionary<string, object>(eventData);
            SentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
            Debug.Log(string.Format("Analytics event {0}: {1}", customEventName, string.Join(", ", data.Select(p => p.Key + "=" + p.Value))));
            return AnalyticsResult.Ok;
        }
    }
}
