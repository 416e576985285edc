/*
 * Friend list item with a selection toggle. Initialize takes an FBUserModel, loads the avatar,
 * writes the first and last name on two lines and keeps the user in FbUser. ExpeditionsFriendsUI
 * reads FbUser for selected rows. Toggle changes swap the Selected and Unselected objects.
 */
using UnityEngine.AddressableAssets.Components;
using UI.Common.Avatars;
using Welrafen.Managers.Social;
using System;
using TMPro;
using UI;
using UI.AskUI;
using UnityEngine;
using UnityEngine.UI;

namespace LoadableContent.Expeditions.UI.Friends
{
    public class ExpeditionFBFriendView : MonoBehaviour, IToggle, IListViewComponent
    {
        public AvatarBehaviour AvatarBehaviour;
        public Toggle Toggle;
        [NonSerialized]
        public FBUser FbUser;
        public GameObject Selected;
        public GameObject Unselected;
        public TextMeshProUGUI Text;
        public Toggle GetToggle() => Toggle;
        public object AssetKey{ get; set; }

        public void Initialize(object model)
        {
            var m = model as FBUserModel;

            AvatarBehaviour.Initialize(m.FbUserId);
            SetName(m.FbUserId);
            FbUser = m.FbUserId;
        }

        private void SetName(FBUser fbUser)
        {
            Text.text = $"{fbUser.FirstName}\n{fbUser.Lastname}";
        }
        public void OnToggleStateChanged(bool state)
        {
            Selected.SetActive(state);
            Unselected.SetActive(!state);
        }
    }
}
