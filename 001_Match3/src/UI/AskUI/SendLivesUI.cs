/*
 * Sends a send-lives message with the payload "live#1" to the selected friends and closes. With
 * nobody selected it stays open, but the button sound plays either way.
 */
using Weldavo.Core.Extensions;

namespace UI.AskUI
{
    internal class SendLivesUI : FBFriendsUIBase
    {
       [UIAction]
       public void OnSendClick()
       {
           if (GetSelectedUsers().Count > 0)
           {
               var progressFacebookId = GameSession.PlayerProgress.facebookID;

               messagesManager.SendMessages(progressFacebookId, (int)messagesManager.GetSendLivesMessageType(),
                   "live#1", GetSelectedUsers().Select(u => u.Id).ToList());
               Close();
           }

           GameSession.FSM.State.PlayButtonSound();
       }
    }
}
