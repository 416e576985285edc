/*
 * Opens the cryptex info window for the event's model. When the event names the window it came
 * from, the new window copies that window's always-visible flag before being shown.
 */
using Events.UIEvents;
using UI.Cryptex;

namespace EventHandlers
{
    internal class OpenCryptexHandler : EventHandler<OpenCryptexInfoEvent>
    {
        public override void Handle(GameSession gameSession, OpenCryptexInfoEvent e)
        {
            var ui = UiManager.GetOrCreateUi<CryptexInfoUI>(gameSession);
            ui.Initialize(e.CryptexModel);
            if (e.FromWindow != null)
                ui.SetAlwaysVisible(e.FromWindow.IsAlwaysVisible());
            ui.ShowWindow();
        }
    }
}
