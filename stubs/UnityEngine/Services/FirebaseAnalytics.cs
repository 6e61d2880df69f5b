// Stand-in for the Firebase Analytics service (Firebase.Analytics): records and prints, no network.
// Each event goes to `FirebaseAnalytics.recordedEvents` and prints as `[firebase] <name> {k=v, ...}`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        // Stand-in only: readable name and value.
        public string name { get; private set; }
        public object value { get; private set; }

        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";

        // Stand-in only: one logged event.
        public class RecordedEvent
        {
            public string name;
            public Parameter[] parameters;
        }

        // Stand-in only: every event logged, in order (tests read and clear it).
        public static readonly List<RecordedEvent> recordedEvents = new List<RecordedEvent>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Parameter[] copy = parameters == null ? new Parameter[0] : (Parameter[])parameters.Clone();
            recordedEvents.Add(new RecordedEvent { name = name, parameters = copy });
            Console.WriteLine("[firebase] " + name + " {" +
                string.Join(", ", copy.Select(p => p.name + "=" + Convert.ToString(p.value, CultureInfo.InvariantCulture))) + "}");
        }
    }
}
