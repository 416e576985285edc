/*
 * Builds app_loading rows whose action_time is the rounded number of seconds since the application
 * started. The time is read from Unity's clock when the parameters are built, not taken from the
 * event.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Analytics.Managers {
  public class ApplicationLoadingStatsManager : BaseActionStatsManager
  {
    private const string TABLE = "app_loading";
    private const string ACTION_TIME = "action_time";

    public ApplicationLoadingStatsManager(StatsManager statsManager) : base(statsManager, TABLE) { }

    protected override Dictionary<string, string> GetParameters(Events.BaseActionEvent e)
    {
      // Events of any other type produce null.
      if (!(e is Events.ApplicationLoadingEvent)) 
        return null;

      var prevEvent = (Events.ApplicationLoadingEvent) e;
      var parameters = new Dictionary<string, string> {
        [ACTION_TIME] = Mathf.RoundToInt(Time.realtimeSinceStartup).ToString()
      };
      // Base parameters are added after action_time.
      parameters.AddAllKVPFrom(base.GetParameters(prevEvent));

      return parameters;
    }
  }
}
