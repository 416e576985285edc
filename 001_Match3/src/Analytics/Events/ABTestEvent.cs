/*
 * Carries an A/B test id and entry id alongside the level. START or FINISH travel as the action
 * type, while the event Type stays the shared action value.
 */
namespace Analytics.Events
{
    public class ABTestEvent : BaseActionEvent
    {
        public readonly string testId;
        public readonly string entryId;
        
        public const string START = "ABTestEvent.START";
        public const string FINISH = "ABTestEvent.FINISH";
        
        public ABTestEvent(string type, 
            
            int level, string testId, string entryId) 
            : base(type, level)
        {
            this.testId = testId;
            this.entryId = entryId;
        }
    }
}
