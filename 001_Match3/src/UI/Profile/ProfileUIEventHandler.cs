/*
 * Opens the profile window on ProfileUIEvent. It is initialized with no arguments, so it shows the
 * stored nickname and avatar.
 */
using EventHandlers;
using Events.UIEvents;

namespace UI.Profile
{
    public class ProfileUIEvent : UIEventBase
    {
    }

    public class ProfileUIEventHandler : EventHandler<ProfileUIEvent>
    {
        public override void Handle(GameSession gameSession, ProfileUIEvent e)
        {
            UiManager.GetOrCreateUi<ProfileUI>(gameSession).Initialize().ShowWindow();
        }
    }
}
