/*
 * Gets or creates the settings window, initializes it without arguments and shows it.
 */
using Events.UIEvents;
using UI.SettingsUI;

namespace EventHandlers
{
    class OpenSettingsWindowHandler : EventHandler<OpenSettingsWindowEvent>
    {
        public override void Handle(GameSession gameSession, OpenSettingsWindowEvent e)
        {
            UiManager.GetOrCreateUi<SettingsUI>(gameSession).Initialize().ShowWindow();
        }
    }
}
