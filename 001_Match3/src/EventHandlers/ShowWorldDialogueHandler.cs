/*
 * Shows a dialogue with the event's key at the given position on the world screen, initializing
 * and showing that screen first.
 */
using Events.UIEvents.Town;
using UI.WorldScreen;

namespace EventHandlers
{
    class ShowWorldDialogueHandler : EventHandler<ShowWorldDialogueEvent>
    {
        public override void Handle(GameSession gameSession, ShowWorldDialogueEvent e)
        {
            WorldScreenUI.InitializeAndShow(gameSession).SetDialogue(e.Position, e.Key);
        }
    }
}
