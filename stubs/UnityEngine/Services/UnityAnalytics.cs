// Stand-in for the Unity Analytics service (UnityEngine.Analytics): records and prints, no network.
// Each event goes to `Analytics.recordedEvents` and prints as `[analytics] <name> {k=v, ...}`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        // Stand-in only: one sent event.
        public class RecordedEvent
        {
            public string name;
            public Dictionary<string, object> parameters;
        }

        // Stand-in only: every event sent, in order (tests read and clear it).
        public static readonly List<RecordedEvent> recordedEvents = new List<RecordedEvent>();
        // Stand-in only: the last user id set.
        public static string recordedUserId;

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> parameters = eventData == null
                ? new Dictionary<string, object>()
                : new Dictionary<string, object>(eventData);
            recordedEvents.Add(new RecordedEvent { name = customEventName, parameters = parameters });
            Console.WriteLine("[analytics] " + customEventName + " {" +
                string.Join(", ", parameters.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}");
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            recordedUserId = userId;
            return AnalyticsResult.Ok;
        }
    }
}
