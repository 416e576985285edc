// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics): custom events are recorded (StandInLog) and
// printed, and sent nowhere.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        private static readonly List<string> _log = new List<string>();

        /// <summary>The custom events the game sent, in order; nothing leaves the machine.</summary>
        public static IReadOnlyList<string> StandInLog => _log;

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var entry = customEventName + (eventData == null || eventData.Count == 0
                ? ""
                : " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}");
            _log.Add(entry);
            Debug.Log("Analytics.CustomEvent " + entry);
        }
    }
}
