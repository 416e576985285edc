// Stand-in for Firebase for Unity (Firebase.FirebaseApp, Firebase.Analytics.FirebaseAnalytics): analytics calls
// are recorded (StandInLog) and printed, and sent nowhere. Nothing creates a FirebaseApp here.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase
{
    public sealed class FirebaseApp
    {
        private FirebaseApp()
        {
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        private static readonly List<string> _log = new List<string>();

        /// <summary>What the game set or logged, in order; nothing is sent.</summary>
        public static IReadOnlyList<string> StandInLog => _log;

        public static void SetUserId(string userId) => Record("SetUserId " + userId);

        public static void SetUserProperty(string name, string property) => Record("SetUserProperty " + name + "=" + property);

        private static void Record(string entry)
        {
            _log.Add(entry);
            Debug.Log("FirebaseAnalytics." + entry);
        }
    }
}
