/*
 * Action event that adds an A/B test id and entry id, and passes an empty custom parameter to its
 * base.
 */
namespace Welrafen.Bugaga
{
	public class ABTestEvent : BaseActionEvent
	{
		public const string START  = "ABTestEvent.START";
		public const string FINISH = "ABTestEvent.FINISH";

		public readonly string testId;
		public readonly string entryId;

		public ABTestEvent(string type, int level, string testId, string entryId) : base(type, level, "")
		{
			this.testId  = testId;
			this.entryId = entryId;
		}
	}
}
