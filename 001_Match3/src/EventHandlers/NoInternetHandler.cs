/*
 * Handles a no-internet event by getting or creating the no-connection window, passing it the
 * event's reason and showing it.
 */
using UI.NoConnectionUI;

namespace EventHandlers
{
    using Events.UIEvents;

    class NoInternetHandler : EventHandler<NoInternetEvent>
    {
        public override void Handle(GameSession gameSession, NoInternetEvent e)
        {
            UiManager.GetOrCreateUi<NoConnectionUI>(gameSession).Initialize(e.reason).ShowWindow();
            return;
        }
    }
}
