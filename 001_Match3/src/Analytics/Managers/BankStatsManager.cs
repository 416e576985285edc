/*
 * Writes bank action rows to the bank_info table, adding the event's mode to the shared base
 * columns.
 */
using Analytics.Events;
using System.Collections.Generic;

namespace Analytics.Managers
{
    public class BankStatsManager : BaseActionStatsManager
    {
        private const string TABLE = "bank_info";
        private const string MODE = "mode";

        public BankStatsManager(StatsManager statsManager) : base(statsManager, TABLE)
        {
        }

        protected override Dictionary<string, string> GetParameters(BaseActionEvent e)
        {
            var parameters = base.GetParameters(e);
            // The cast throws on any event that is not a BankEvent, so only BankEvent instances
            // may reach this manager.
            parameters[MODE] = ((BankEvent) e).Mode;
            return parameters;
        }
    }
}
