// Stand-in for Unity Analytics (engine service): records each custom event sent, for the host to print.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        static readonly List<(string Name, IDictionary<string, object> Parameters)> SentEvents = new List<(string, IDictionary<string, object>)>();

        public static IReadOnlyList<(string Name, IDictionary<string, object> Parameters)> Sent => SentEvents;

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            SentEvents.Add((customEventName, new Dictionary<string, object>(eventData ?? new Dictionary<string, object>())));
            return AnalyticsResult.Ok;
        }
    }
}
