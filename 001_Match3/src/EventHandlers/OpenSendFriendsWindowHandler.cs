/*
 * Send-lives variant of the shared friends-window handler. It filters friends by the live-received
 * message type and opens the send-lives window.
 */
using Welrafen.MCMU.Managers.Messages;
using Events.UIEvents;
using UI.AskUI;

namespace EventHandlers
{
    internal class OpenSendFriendsWindowHandler : OpenAskOrSendFriendsWindowHandler<OpenSendFriendsWindowEvent>
    {
        protected override MessageType GetTtype()
        {
            return MessageType.LIVE_RECEIVED_MESSAGE;
        }

        protected override FBFriendsUIBase CreateWindow(GameSession gameSession)
        {
            return UiManager.GetOrCreateUi<SendLivesUI>(gameSession);
        }
    }
}
