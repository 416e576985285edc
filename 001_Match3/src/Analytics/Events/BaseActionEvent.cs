/*
 * Base for UI and action analytics events. Every instance gets the Type ACTION_OCCURED, and the
 * specific action goes in actionType, with an optional level and custom text.
 */
namespace Analytics.Events
{
	public class BaseActionEvent : BaseEvent
	{
		/// <summary>
		/// Because of nameof, each of these constants equals its own identifier; for example, SHOW
		/// is "SHOW".
		/// </summary>
		public const string ACTION_OCCURED = nameof(ACTION_OCCURED);
		
		public readonly int level;
		public readonly string actionType;
		public readonly string customParam;

		public const string ICON_CLICK = nameof(ICON_CLICK);
		public const string BUTTON_CLICK = nameof(BUTTON_CLICK);
		public const string CREATE = nameof(CREATE);
		public const string SUCCESS = nameof(SUCCESS);
		public const string SHOW = nameof(SHOW);
		public const string FORCE_SHOW = nameof(FORCE_SHOW);
		public const string RUBY_SPENT = nameof(RUBY_SPENT);
		public const string CURRENCY_SPEND = nameof(CURRENCY_SPEND);
		public const string CURRENCY_GOT = nameof(CURRENCY_GOT);
		
		protected BaseActionEvent(string actionType, int level = 0, string customParam = "") : base(ACTION_OCCURED)
		{
			this.level = level;
			this.actionType = actionType;
			this.customParam = customParam;
		}
	}
}
