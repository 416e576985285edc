/*
 * Turns an action event into one row of a fixed stats table. Subclasses choose the table and may
 * override GetParameters to add columns. OnAction sends the result through the shared stats
 * session and does nothing while that session is absent.
 */
using System.Collections.Generic;
using Analytics.Events;

namespace Analytics.Managers
{
    public class BaseActionStatsManager
    {
        private const string USER_FK = "user_fk";
        private const string ACTION_ID = "action_id";
        private const string LEVEL = "level";
        private const string CUSTOM_PARAMETER = "custom_parameter";

        private readonly StatsManager _statsManager;
        private readonly string _table;

        private StatSessionWrapper BGS
        {
            get { return _statsManager.BGS;}
        }
        
        protected BaseActionStatsManager(StatsManager statsManager, string table)
        {
            _statsManager = statsManager;
            _table = table;
        }
        
        public void OnAction(BaseActionEvent e)
        {
            BGS?.CreateExtended(GetParameters(e), _table);
        }

        protected virtual Dictionary<string,string> GetParameters(BaseActionEvent e)
        {
            var parameters = new Dictionary<string, string>
            {
                [USER_FK] =  "$userID$",
                [ACTION_ID] = e.actionType,
                [LEVEL] = e.level.ToString()
            };

            // Null or empty custom text adds no column, so the row then has three columns instead
            // of four.
            if (!string.IsNullOrEmpty(e.customParam))
            {
                parameters[CUSTOM_PARAMETER] = e.customParam;
            }

            return parameters;
        }
    }
}
