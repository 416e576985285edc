/*
 * Holds the received-lives and send-lives message groups; the constructor creates both empty, so
 * neither is null.
 */
namespace UI.MessengerUI
{
    [System.Serializable]
    public class MessengerModel
    {
        public MessageModel ReceiveLives;
        public MessageModel SendLives;

        public MessengerModel()
        {
            ReceiveLives = new MessageModel();
            SendLives = new MessageModel();
        }
    }
}
