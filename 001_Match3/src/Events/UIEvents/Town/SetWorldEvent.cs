/*
 * Carries the world index that the handler turns into that world's first level.
 */
namespace Events.UIEvents.Town
{
	public class SetWorldEvent : UIEventBase
	{
		public int Index { get; }

		public SetWorldEvent(int index)
		{
			Index = index;
		}
	}
}
