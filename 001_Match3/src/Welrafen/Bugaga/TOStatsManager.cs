/*
 * Reports tournament leaderboard actions to the tournaments_leaderboards table. It extends the
 * parameters of BaseActionStatsManager with six leaderboard fields taken from a TOEvent.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Welrafen.Bugaga
{
    public class TOStatsManager : BaseActionStatsManager
    {
        private const string 
            TABLE = "tournaments_leaderboards";
        private const string
            LEADERBOARD_ID = "LEADERBOARD_ID", 
            AVG_SPENT = "AVG_SPENT", 
            REG_DATE = "REG_DATE", 
            LAST_MONTH_VISITS = "LAST_MONTH_VISITS",
            PAYER_TYPE = "PAYER_TYPE", 
            ACTIVITY_TYPE = "ACTIVITY_TYPE"
            ;

        public TOStatsManager(StatsManager statsManager) : base(statsManager, TABLE)
        {
        }

        /// <summary>
        /// Returns null for any event that is not a TOEvent. Otherwise the six leaderboard fields
        /// are added first and the base parameters are merged in after them. Numeric fields are
        /// written with ToString, and payer and activity types are passed as given.
        /// </summary>
        [CanBeNull]
        protected override Dictionary<string, string> GetParameters(BaseActionEvent e)
        {
            if (!(e is TOEvent eventModel))
                return null;

            Dictionary<string, string> parameters =
                    new Dictionary<string, string>
                    {
                        {LEADERBOARD_ID, eventModel.Data.leaderboardID.ToString()},
                        {AVG_SPENT, eventModel.Data.avgSpent.ToString()},
                        {REG_DATE, eventModel.Data.regDate.ToString()},
                        {LAST_MONTH_VISITS, eventModel.Data.lastMonthVisitis.ToString()},
                        {PAYER_TYPE, eventModel.Data.payerType},
                        {ACTIVITY_TYPE, eventModel.Data.activityType},
                    };

            parameters.AddAllKVPFrom(base.GetParameters(eventModel));
            return parameters;
        }
    }
}
