/*
 * Writes bank action events to the bank_info table using only the base columns.
 */
namespace Welrafen.Bugaga
{
	public class BankStatsManager : BaseActionStatsManager
	{
		private const string TABLE = "bank_info";
		
		public BankStatsManager(StatsManager statsManager) : base(statsManager, TABLE)
		{
		}
	}
}
