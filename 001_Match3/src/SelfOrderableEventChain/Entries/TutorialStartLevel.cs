/*
 * Chain entry that opens the first town tutorial and then switches town input to a
 * TutorialTownStateInput. Both happen through UI events, in that order.
 */
namespace SelfOrderableEventChain.Entries
{
    using Events.UIEvents.Town;

    internal class TutorialStartLevel : ChainEntryStandard
    {
        public TutorialStartLevel() : base(ChainEntryId.tutorial_START_LEVEL)
        {
        }

        public override void OnEnter()
        {
            Events.UIEvents.UIEventManager.OnEvent(new OpenTownTutorial1Event());
            Events.UIEvents.UIEventManager.OnEvent(new SetTownInputEvent(new TutorialTownStateInput()));
        }

        public override bool IsInstant() => false;
    }
}
