/*
 * Chain entry that, when entered, raises an OpenFortuneWheelWindowEvent on the UI event manager
 * and reports false from IsInstant.
 */
namespace SelfOrderableEventChain.Entries
{
    using Events.UIEvents;
    using SelfOrderableEventChain.Resumers;

    internal class FortuneWheelWindowChainEntry : ChainEntryStandard
    {
        public FortuneWheelWindowChainEntry() : base(ChainEntryId.popup_FORTUNE_WHEEL) { }

        public override void OnEnter()
        {
            UIEventManager.OnEvent(new OpenFortuneWheelWindowEvent());
        }

        public override bool IsInstant() => false;
    }
}
