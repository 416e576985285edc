/*
 * Shows a message row through MessageAvatarsView, with avatars for the first five FbUsers and the
 * model's text. Recipients held only as ids get no avatars.
 */
using Weldavo.Core.Extensions;
using Welrafen.Managers.Social;
using TMPro;
using UnityEngine;

namespace UI.MessengerUI
{
    public class MessageView : MonoBehaviour
    {
        public MessageAvatarsView MessageAvatarsView;
        public TextMeshProUGUI Message;
        
        private const int MaxAvatarsCount = 5;

        public void Initialize(MessageModel model)
        {
            MessageAvatarsView.Set(model.FbUsers.Take(MaxAvatarsCount).ToList());
            Message.text = model.Message;
        }
    }
}
