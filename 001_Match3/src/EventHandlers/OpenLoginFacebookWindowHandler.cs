/*
 * Opens the Facebook login window, choosing the expedition variant when the event carries an
 * expedition model.
 */
using Events.UIEvents;
using UI.ExpeditionPopups;
using UI.LoginFBUI;

namespace EventHandlers
{
    class OpenLoginFacebookWindowHandler : EventHandler<OpenLoginFacebookWindowEvent>
    {
        public override void Handle(GameSession gameSession, OpenLoginFacebookWindowEvent e)
        {
            if (e.Model != null)
            {
                // The expedition variant is created from the model's own prefab path. Without a
                // model, the shared LoginFBUI is fetched or created instead.
                UiManager.CreateUI<ExpeditionsLoginFBUI>(gameSession, e.Model.UIHelper.GetUIPath("PREF_UI_ExpeditionsLoginFBUI"), ui =>
                {
                    ui.Initialize(e.Model);
                    ui.ShowWindow();
                });
            }
            else
            {
                UiManager.GetOrCreateUi<LoginFBUI>(gameSession).Initialize().ShowWindow();
            }
        }
    }
}
