/*
 * Action event for ad steps (show, reward, close, fail, offer). The placement string is passed to
 * the base as its custom parameter.
 */
namespace Welrafen.Bugaga
{
	public class AdEvent : BaseActionEvent
	{
		public const string SHOW = "AdEvent.SHOW";
		public const string REWARDED = "AdEvent.REWARDED";
		public const string CLOSED = "AdEvent.CLOSED";
		public const string FAILED = "AdEvent.FAILED";
		public const string OFFERED = "AdEvent.OFFERED";

		public AdEvent(string actionType, string placement, int level) : base(actionType, level, placement)
		{
		}
	}
}
