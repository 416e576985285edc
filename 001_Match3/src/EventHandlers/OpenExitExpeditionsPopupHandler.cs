/*
 * Shows an exit popup for an expedition, choosing the UI by whether the expedition model has
 * expired.
 */
using Events.UIEvents;
using UI.ExitLevelUI;
using UI.ExpeditionPopups;

namespace EventHandlers
{
    class OpenExitExpeditionsPopupHandler : EventHandler<OpenExitExpeditionsPopupEvent>
    {
        public override void Handle(GameSession gameSession, OpenExitExpeditionsPopupEvent e)
        {
            if (e.Model.IsExpired())
            {
                // For an expired expedition, the start/stop UI is initialized in "stop" mode.
                e.Model.UIHelper.GetStartStopUI(ui =>
                {
                    ui.Initialize(e.Model, "stop");
                    ui.ShowWindow();
                });
            }
            else
            {
                // Otherwise a new ExitExpeditionUI is created from the expedition's own prefab
                // path, then initialized with the model before it is shown.
                UiManager.CreateUI<ExitExpeditionUI>(
                    gameSession, e.Model.UIHelper.GetUIPath("PREF_UI_ExitExpeditionUI"),
                    ui =>
                    {
                        ui.Initialize(e.Model);
                        ui.ShowWindow();
                    });
            }
        }
    }
}
