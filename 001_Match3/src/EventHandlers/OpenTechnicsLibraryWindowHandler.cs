/*
 * Opens the mechanics library window. It uses the expedition's own library UI when the event has
 * an expedition model, and the shared MechanicsLibraryUI otherwise.
 */
using Events.UIEvents;
using UI.Match3HelpUI;
using LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI;

namespace EventHandlers
{
    class OpenTechnicsLibraryWindowHandler : EventHandler<OpenTechnicsLibraryWindowEvent>
    {
        public override void Handle(GameSession gameSession, OpenTechnicsLibraryWindowEvent e)
        {
            if (e.ExpeditionModel != null)
            {
                // The expedition's UI helper supplies the window through a callback, where it is
                // initialized with the model and shown.
                e.ExpeditionModel.UIHelper.GetMatch3HelpLibraryUI(ui =>
                {
                    ui.Initialize(e.ExpeditionModel);
                    ui.ShowWindow();
                });
            }
            else
            {
                UiManager.GetOrCreateUi<UI.MechanicsUI.MechanicsLibraryUI>(gameSession).Initialize().ShowWindow();
            }
        }
    }
}
