/*
 * Adds a bank display mode to an action event, and BankStatsManager writes that mode into its own
 * column.
 */
namespace Analytics.Events
{
    public class BankEvent : BaseActionEvent
    {
        public const string DEFAULT_MODE = "default";
        public readonly string Mode;
        
        public BankEvent(string mode, string actionType, int level = 0, string customParam = "") 
            : base(actionType, level, customParam)
        {
            Mode = mode;
        }
    }
}
