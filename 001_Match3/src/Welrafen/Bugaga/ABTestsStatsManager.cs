/*
 * Records A/B test action events in the user_ab_tests table. It adds the event's test id and entry
 * id to the common columns that the base class builds.
 */
using System.Collections.Generic;

namespace Welrafen.Bugaga
{
	public class ABTestsStatsManager : BaseActionStatsManager
	{
		private const string TABLE       = "user_ab_tests";
		private const string ABTEST_ID   = "ab_test_id";
		private const string ABTEST_ENTRY = "ab_test_entry";

		public ABTestsStatsManager(StatsManager statsManager) : base(statsManager, TABLE)
		{
		}

		protected override Dictionary<string, string> GetParameters(BaseActionEvent e)
		{
			// Any other event type yields null instead of a parameter map.
			if (!(e is ABTestEvent abTestEvent))
			{
				return default;
			}
			var param = new Dictionary<string, string>()
			{
				[ABTEST_ID] = abTestEvent.testId,
				[ABTEST_ENTRY] = abTestEvent.entryId
			};
			param.AddAllKVPFrom(base.GetParameters(e));
			return param;
		}
	}
}
