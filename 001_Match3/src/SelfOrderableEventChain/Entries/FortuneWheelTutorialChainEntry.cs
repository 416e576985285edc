/*
 * Chain entry that only raises an OpenFortuneWheelTutorialEvent on the UI event manager when
 * entered. Nothing in this class resumes the chain.
 */
namespace SelfOrderableEventChain.Entries
{
    using Events.UIEvents;
    using SelfOrderableEventChain.Resumers;

    internal class FortuneWheelTutorialChainEntry : ChainEntryStandard
    {
        public FortuneWheelTutorialChainEntry() : base(ChainEntryId.tutorial_FORTUNE_WHEEL) { }

        public override void OnEnter()
        {
            UIEventManager.OnEvent(new OpenFortuneWheelTutorialEvent());
        }

        public override bool IsInstant() => false;
    }
}
