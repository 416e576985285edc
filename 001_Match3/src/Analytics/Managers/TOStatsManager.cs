/*
 * Writes tournament leaderboard actions to tournaments_leaderboards, combining the event's player
 * data with the base action columns. Events that are not a TOEvent produce null parameters.
 */
using System.Collections.Generic;
using Analytics.Events;

namespace Analytics.Managers
{
    public class TOStatsManager : BaseActionStatsManager
    {
        private const string TABLE = "tournaments_leaderboards";
        private const string LEADERBOARD_ID = "LEADERBOARD_ID";
        private const string AVG_SPENT = "AVG_SPENT";
        private const string REG_DATE = "REG_DATE";
        private const string LAST_MONTH_VISITS = "LAST_MONTH_VISITS";
        private const string PAYER_TYPE = "PAYER_TYPE";
        private const string ACTIVITY_TYPE = "ACTIVITY_TYPE";

        public TOStatsManager(StatsManager statsManager) : base(statsManager, TABLE)
        {
        }

        protected override Dictionary<string, string> GetParameters(BaseActionEvent e)
        {
            // A non-TOEvent gives null instead of a dictionary, and OnAction passes that on as it
            // is.
            if ((e is TOEvent) == false)
            {
                return null;
            }
            var toEvent = (TOEvent) e;
            var parameters = new Dictionary<string, string>()
            {
                [LEADERBOARD_ID] = toEvent.Data.leaderboardID.ToString(),
                [AVG_SPENT] = toEvent.Data.avgSpent.ToString(),
                [REG_DATE] = toEvent.Data.regDate.ToString(),
                [LAST_MONTH_VISITS] = toEvent.Data.lastMonthVisitis.ToString(),
                [PAYER_TYPE] = toEvent.Data.payerType,
                [ACTIVITY_TYPE] = toEvent.Data.activityType
            }; 
            // Adds the base user, action, level and optional custom columns to the six tournament
            // fields, giving nine or ten columns in all.
            parameters.AddAllKVPFrom(base.GetParameters(toEvent));
            return parameters;
        }
    }
}
