/*
 * Runs the callback carried by an ActionEvent and does nothing when it is null.
 */
using Events.UIEvents;

namespace EventHandlers
{
    class ActionHandler : EventHandler<ActionEvent>
    {
        public override void Handle(GameSession gameSession, ActionEvent e)
        {
            e.Action?.Invoke();
        }
    }
}
