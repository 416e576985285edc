/*
 * Shared writer for action events. Each subclass names a table, and OnAction turns an event into a
 * parameter map and creates one row in that table.
 */
using System.Collections.Generic;

namespace Welrafen.Bugaga
{
	public class BaseActionStatsManager
	{
		private const string USER_FK = "user_fk";
		private const string ACTION_ID = "action_id";
		private const string LEVEL = "level";
		private const string CUSTOM_PARAMETER = "custom_parameter";

		private readonly StatsManager     _statsManager;
		private readonly string           _table;

		private StatSessionWrapper BGS => _statsManager.BGS;
		
		protected BaseActionStatsManager(StatsManager statsManager, string table)
		{
			_statsManager = statsManager;
			_table        = table;
		}

		public void OnAction(BaseActionEvent e)
		{
			// When the session wrapper is null, nothing is recorded.
			BGS?.CreateExtended(GetParameters(e), _table);
		}

		protected virtual Dictionary<string, string> GetParameters(BaseActionEvent e)
		{
			var param = new Dictionary<string, string>()
			{
				[USER_FK]   = "$userID$",
				[ACTION_ID] = e.actionType,
				[LEVEL]     = e.level.ToString()
			};
			// custom_parameter is left out when the event's value is null or empty.
			if (!string.IsNullOrEmpty(e.customParam))
			{
				param[CUSTOM_PARAMETER] = e.customParam;
			}
			return param;
		}
	}
}
