/*
 * Reports a change in the count of one consumable. It keeps the old and new values, plus the level
 * context and purchase model when there are any.
 */
using Analytics.Models;
using Match3;

namespace Analytics.Events
{
	public class ConsumableChangedEvent : BaseEvent
	{
		public const string CHANGED = "ConsumableChangeEvent.CHANGED";
		
		public ConsumableChangedModel model;
		public string consumableType;
		public int currentValue;
		public int previousValue;
		public Match3ContextBase match3Context;

		/// <summary>
		/// Positive when items were gained and negative when they were spent; going from 10 to 7
		/// gives -3.
		/// </summary>
		public int Delta => currentValue - previousValue;

		public ConsumableChangedEvent(string consumableType, int previousValue, int currentValue, Match3ContextBase match3Context, ConsumableChangedModel model) : base(CHANGED)
		{
			this.consumableType = consumableType;
			this.currentValue = currentValue;
			this.previousValue = previousValue;
			this.model = model;
			this.match3Context = match3Context;
		}
	}
}
