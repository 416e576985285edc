/*
 * On click, sends an ask-lives message with the payload "live#1" to the ids of the selected
 * friends and closes. With nobody selected it stays open, but the button sound plays either way.
 */
using Weldavo.Core.Extensions;

namespace UI.AskUI
{
    public class AskLivesUI : FBFriendsUIBase
    {
        [UIAction]
        public void OnAskClick()
        {
            if (GetSelectedUsers().Count > 0)
            {
                var progressFacebookId = GameSession.PlayerProgress.facebookID;

                messagesManager.SendMessages(progressFacebookId, (int)messagesManager.GetAskLivesMessageType(), "live#1",GetSelectedUsers().Select(u=>u.Id).ToList());
                Close();
            }

            GameSession.FSM.State.PlayButtonSound();
        }
    }
}
