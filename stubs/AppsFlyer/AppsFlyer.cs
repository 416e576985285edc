// Stand-in for the AppsFlyer SDK for Unity (AppsFlyer and the AppsFlyerTrackerCallbacks script that takes its
// callbacks): settings and init are recorded (StandInLog) and printed, and sent nowhere, so no conversion
// (attribution) data ever arrives: isConversionDataGot stays false and onConversionDataGot is not raised.
// getAppsFlyerId gives an id made once per run, shaped like the SDK's (install time in ms, a random number).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    private static readonly List<string> _log = new List<string>();
    private static string _appsFlyerId;

    /// <summary>What the game set, in order; nothing is sent.</summary>
    public static IReadOnlyList<string> StandInLog => _log;

    public static void setAppsFlyerKey(string key) => Record("setAppsFlyerKey " + key);

    public static void setCustomerUserID(string id) => Record("setCustomerUserID " + id);

    public static void setAppID(string appleAppId) => Record("setAppID " + appleAppId);

    public static void init(string devKey, string callbackObject) => Record("init " + devKey + " " + callbackObject);

    public static string getAppsFlyerId()
    {
        if (_appsFlyerId == null)
        {
            var random = new System.Random();
            _appsFlyerId = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "-" + (long)(random.NextDouble() * 1e18);
        }
        return _appsFlyerId;
    }

    private static void Record(string entry)
    {
        _log.Add(entry);
        Debug.Log("AppsFlyer." + entry);
    }
}

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public static bool isConversionDataGot { get; private set; }
    public static string installSource { get; private set; }
    public static ConversionData model { get; } = new ConversionData();

    public static event Action onConversionDataGot;

    /// <summary>The attribution data AppsFlyer sends back (none arrives here).</summary>
    public class ConversionData
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public Dictionary<string, string> ToDictionary() => new Dictionary<string, string>(_values);
    }
}
