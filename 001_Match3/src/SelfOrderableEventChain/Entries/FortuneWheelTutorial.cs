/*
 * Chain entry that opens the fortune wheel tutorial on entry. IsInstant returns false, and this
 * class never resumes the chain itself.
 */
using Events.UIEvents;
using Events.UIEvents.TownUI;

namespace SelfOrderableEventChain.Entries
{
    internal class FortuneWheelTutorial : ChainEntryStandard
	{
		public FortuneWheelTutorial() : base(ChainEntryId.tutorial_FORTUNE_WHEEL) {}

		public override void OnEnter()
		{
			UIEventManager.OnEvent(new OpenFortuneWheelTutorialEvent());
		}
		
		public override bool IsInstant()
		{
			return false;
		}
	}
}
