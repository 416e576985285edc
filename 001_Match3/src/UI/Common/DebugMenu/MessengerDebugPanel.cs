/*
 * Debug buttons that add live-request and live-received messages, for the main game and for
 * expeditions, through the message manager. Request messages pass a random friend's id as both
 * arguments. Received messages pass the player's own facebookID first and a friend's id second.
 */
using Welrafen.Managers.Social;
using Welrafen.MCMU.Managers.Messages;

namespace UI.Common.DebugMenu
{
    public class MessengerDebugPanel : DebugMenuPanel
    {
        [UICallback]
        public void AddAskMessage()
        {
            GameSession.MessageManager.Add(FacebookManager.Instance.RandomFriend.Id, FacebookManager.Instance.RandomFriend.Id, MessageType.LIVE_REQUEST_MESSAGE);
        }
        
        [UICallback]
        public void AddReceivedMessage()
        {
            GameSession.MessageManager.Add(GameSession.PlayerProgress.facebookID, FacebookManager.Instance.RandomFriend.Id, MessageType.LIVE_RECEIVED_MESSAGE);
        }
        
        [UICallback]
        public void AddExpeditionAskMessage()
        {
            GameSession.MessageManager.Add(FacebookManager.Instance.RandomFriend.Id, FacebookManager.Instance.RandomFriend.Id, MessageType.EXPEDITION_LIVE_REQUEST_MESSAGE);
        }
        
        [UICallback]
        public void AddExpeditionReceivedMessage()
        {
            GameSession.MessageManager.Add(GameSession.PlayerProgress.facebookID, FacebookManager.Instance.RandomFriend.Id, MessageType.EXPEDITION_LIVE_RECEIVED_MESSAGE);
        }
    }
}
