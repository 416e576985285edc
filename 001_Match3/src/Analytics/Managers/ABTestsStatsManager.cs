/*
 * Turns an AB-test event into row parameters for the user_ab_tests table, sending the test and
 * entry ids. It then merges in whatever the base manager contributes.
 */
using System.Collections.Generic;

namespace Analytics.Managers {
  public class ABTestsStatsManager : BaseActionStatsManager {
    private const string TABLE = "user_ab_tests";
    private const string ABTEST_ID = "ab_test_id";
    private const string ABTEST_ENTRY = "ab_test_entry";

    public ABTestsStatsManager(StatsManager statsManager) : base(statsManager, TABLE) { }

    protected override Dictionary<string, string> GetParameters(Events.BaseActionEvent e) {
      // Any other event type yields null rather than a partial parameter set.
      if (!(e is Events.ABTestEvent)) {
        return null;
      }

      var prevEvent = (Events.ABTestEvent)e;

      var parameters = new Dictionary<string, string> {
        [ABTEST_ID] = prevEvent.testId,
        [ABTEST_ENTRY] = prevEvent.entryId
      };
      // Base parameters are merged after the test fields are set.
      parameters.AddAllKVPFrom(base.GetParameters(e));

      return parameters;
    }
  }
}
