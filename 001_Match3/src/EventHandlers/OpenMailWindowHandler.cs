/*
 * Opens the mail window, using an expedition-styled variant when the event has a model and the
 * shared variant when it does not. Both branches follow the same order. A user not signed in to
 * Facebook is sent to the login window by raising a new event. An empty inbox shows a no-messages
 * notice. Otherwise the messenger opens.
 */
using Welrafen.Managers.Social;
using Events.UIEvents;
using UI.DescriptionUI;
using UI.ExpeditionPopups;
using UI.MessengerUI;

namespace EventHandlers
{
    class OpenMailWindowHandler : EventHandler<OpenMailWindowEvent>
    {
        public override void Handle(GameSession gameSession, OpenMailWindowEvent e)
        {
            if (e.Model != null)
            {
                int mailInboxLen = gameSession.MessageManager.GetInboxLen();

                if (!FacebookManager.Instance.IsAuthenticated)
                {
                    // The model is passed on so that the login window also uses the expedition
                    // variant.
                    UIEventManager.OnEvent(new OpenLoginFacebookWindowEvent(e.Model));
                    return;
                }

                if (mailInboxLen == 0)
                {
                    e.Model.UIHelper.GetAlertUI(ui =>
                    {
                        // The empty callback means closing the alert does nothing further.
                        ui.Initialize(e.Model, "popup.messages.no_messages", () => {});
                        ui.ShowWindow();
                    });
                    return;
                }

                e.Model.UIHelper.GetMessengerUI(ui =>
                {
                    ui.Initialize(e.Model);
                    ui.ShowWindow();
                });
            }
            else
            {
                int mailInboxLen = gameSession.MessageManager.GetInboxLen();

                if (!FacebookManager.Instance.IsAuthenticated)
                {
                    // Passing null selects the shared login window.
                    UIEventManager.OnEvent(new OpenLoginFacebookWindowEvent(null));
                    return;
                }

                if (mailInboxLen == 0)
                {
                    UiManager.GetOrCreateUi<DescriptionUI>(gameSession).Initialize("popup.messages.no_messages")
                        .ShowWindow();
                }
                else
                {
                    UiManager.GetOrCreateUi<MessengerUI>(gameSession).Initialize().ShowWindow();
                }
            }
        }
    }
}
