/*
 * Facebook slot of the avatar list. When logged in it loads the user's profile picture; otherwise
 * it shows the config sprite and turns a tap into a login request.
 */
using Events.UIEvents;
using UI.Components.Module;
using Welrafen.Managers.Social;
using UnityEngine;

namespace UI.Profile.Avatar
{
    public class AvatarViewFB : AvatarView
    {
        public AvatarLoader AvatarLoader;
        public UnityEngine.UI.Image Overlay;

        /// <summary>
        /// Base Initialize is not called, so Icon.sprite is set only in the logged-out branch. The
        /// picture branch needs both authentication and a user object.
        /// </summary>
        public override void Initialize(Avatar avatar)
        {
            Model = avatar;

            if (FacebookManager.Instance.IsAuthenticated && FacebookManager.Instance.User != null)
            {
                Toggle.gameObject.SetActive(true);
                Icon.gameObject.SetActive(false);
                AvatarLoader.gameObject.SetActive(true);
                AvatarLoader.LoadAvatarPicture(userTransform: null, FacebookManager.Instance.User.GetAvatarUri());
                Overlay.gameObject.SetActive(true);
            } else
            {
                Toggle.gameObject.SetActive(false);        
                AvatarLoader.gameObject.SetActive(false);
                Overlay.gameObject.SetActive(false);
                Icon.gameObject.SetActive(true);
                Icon.sprite = avatar.Sprite;
            }
        }

        public override void Select()
        {
            if (FacebookManager.Instance.IsAuthenticated)
            {
                base.Select();
            }
            else
            {
                // After login the tile re-runs Initialize with the same model to switch to the
                // picture. The click sound is played here because no toggle change happens on this
                // path.
                FacebookManager.Instance.Login(result => Initialize(Model), true);

                UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click));
            }
        }
    }
}
