/*
 * Writes ad action events to the ads_stats table using only the base columns.
 */
namespace Welrafen.Bugaga
{
	public class AdsStatsManager : BaseActionStatsManager
	{
		private const string TABLE = "ads_stats";
		
		public AdsStatsManager(StatsManager statsManager) : base(statsManager, TABLE)
		{
		}
	}
}
