/*
 * Writes start-up step events to the app_loading table and stamps each one with the whole seconds
 * since the application started.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Welrafen.Bugaga
{
	public class ApplicationLoadingStatsManager : BaseActionStatsManager
	{
		private const string TABLE       = "app_loading";
		private const string ACTION_TIME = "action_time";
		public ApplicationLoadingStatsManager(StatsManager statsManager) : base(statsManager, TABLE)
		{
		}

		protected override Dictionary<string, string> GetParameters(BaseActionEvent e)
		{
			if (!(e is ApplicationLoadingEvent evt))
			{
				return default;
			}
			// Time.realtimeSinceStartup ignores time scale, and rounding gives whole seconds, e.g.
			// 12.6 becomes "13". This key does not clash with any base key.
			var param = new Dictionary<string, string>()
			{
				[ApplicationLoadingStatsManager.ACTION_TIME] = Mathf.RoundToInt(Time.realtimeSinceStartup).ToString()
			};
			param.AddAllKVPFrom(base.GetParameters(e));
			return param;
		}
	}
}
