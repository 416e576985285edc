/*
 * Chain entry that raises an OpenSelectLevelEvent for the Saga context with its first flag true,
 * and reports true from IsInstant.
 */
namespace SelfOrderableEventChain.Entries
{
    using Events.UIEvents;
    using Events.UIEvents.Town;
    using Match3;

    internal class StartLevel : ChainEntryStandard
    {
        public StartLevel() : base(ChainEntryId.popup_START_LEVEL)
        {
        }

        public override void OnEnter()
        {
            UIEventManager.OnEvent(new OpenSelectLevelEvent(true, Match3ContextType.Saga));
        }

        public override bool IsInstant() => true;
    }
}
