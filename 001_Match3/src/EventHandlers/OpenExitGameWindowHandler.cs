/*
 * Gets or creates the exit game window, initializes it without arguments and shows it.
 */
using Events.UIEvents;
using UI.ExitGameUI;

namespace EventHandlers
{
    class OpenExitGameWindowHandler : EventHandler<OpenExitGameWindowEvent>
    {
        public override void Handle(GameSession gameSession, OpenExitGameWindowEvent e)
        {
            UiManager.GetOrCreateUi<ExitGameUI>(gameSession).Initialize().ShowWindow();
        }
    }
}
