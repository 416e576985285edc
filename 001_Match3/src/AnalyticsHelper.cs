using UnityEngine.Analytics;
using System.Collections.Generic;


public static class AnalyticsHelper
{
    public static void Event(string key, Dictionary<string, object> param)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(key, param);
    }

}
