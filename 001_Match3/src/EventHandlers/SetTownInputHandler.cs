/*
 * Forwards the town input from the event to the TownSupreme instance supplied when the handler was
 * built.
 */
using Events.UIEvents.Town;

namespace EventHandlers
{
    class SetTownInputHandler : EventHandler<SetTownInputEvent>
    {
        private readonly TownSupreme _townState;

        public SetTownInputHandler(TownSupreme townState)
        {
            _townState = townState;
        }

        public override void Handle(GameSession gameSession, SetTownInputEvent e)
        {
            _townState.SetInput(e.Input);
        }
    }
}
