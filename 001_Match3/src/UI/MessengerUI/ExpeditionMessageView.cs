/*
 * Shows one message row: avatars for at most five of the model's friends, spawned through an
 * addressable list view, plus the model's message text.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.Managers.Social;
using TMPro;
using UI.Common.Avatars;
using UnityEngine;

namespace UI.MessengerUI
{
    public class ExpeditionMessageView : MonoBehaviour
    {
        public UnityEngine.AddressableAssets.Components.ListView AvatarsListView;
        public TextMeshProUGUI Message;
        
        /// <summary>
        /// With 8 users only the first 5 get avatars, while the message text is set from the model
        /// unchanged.
        /// </summary>
        private const int MaxAvatarsCount = 5;
        
        public void Initialize(MessageModel model)
        {
            Set(model.FbUsers.Take(MaxAvatarsCount).ToList());
            Message.text = model.Message;
        }

        public void Set(List<FBUser> fbUsers)
        {
            AvatarsListView.Spawn<FBUser, AvatarBehaviour>(fbUsers);
        }
    }
}
