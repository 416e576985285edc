/*
 * Opens the settings window of the expedition carried by the event.
 */
using Events.UIEvents;
using UI.SettingsUI;
using Utils;

namespace EventHandlers
{
    class OpenExpeditionsSettingsWindowHandler : EventHandler<OpenExpeditionsSettingsWindowEvent>
    {
        public override void Handle(GameSession gameSession, OpenExpeditionsSettingsWindowEvent e)
        {
            // The prefab path is built from the expedition's template id, so each template needs
            // its own PREF_UI_ExpeditionsSettingsUI prefab in that folder.
            UiManager.CreateUI<ExpeditionsSettingsUI>(
                gameSession,  
                UIPath.FromPath<ExpeditionsSettingsUI>($"Assets/Events/Expedition/{e.ExpeditionSession.ExpeditionModel.TemplateID}/Prefabs/UI/PREF_UI_ExpeditionsSettingsUI.prefab"),
                ui =>
                {
                    ui.Initialize(e.ExpeditionSession);
                    ui.ShowWindow();
                });
        }
    }
}
