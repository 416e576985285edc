/*
 * Reuses BaseActionStatsManager unchanged, only giving it the subscriptions_ui table name.
 */
namespace Welrafen.Bugaga
{
    public class SubscriptionsStatsManager : BaseActionStatsManager
    {
        private const string TABLE = "subscriptions_ui";

        public SubscriptionsStatsManager(StatsManager statsManager) : base(statsManager, TABLE)
        {
        }
    }
}
