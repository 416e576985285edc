/*
 * Profile editor window. Initialize fills the nickname field and the avatar list from the
 * arguments, the stored profile or the Facebook user. Save checks the name and stores both through
 * UpdateProfileCommand. Close fills in an empty profile before the window goes away, and the
 * optional callback runs after closing.
 */
using Weldavo.Core.Extensions;
using Welrafen.Managers.Social;
using Crosstales.BWF;
using Events.UIEvents;
using UI.Profile.Avatar;
using UnityEngine;
using TMPro;

namespace UI.Profile
{
    public class ProfileUI : WindowUIBase
    {
        public TMP_InputField Nickname;
        public TextMeshProUGUI Placeholder;
        public AvatarList Avatars;

        private System.Action _callback;

        public WindowUIBase Initialize(string nickname = null, string avatarID = null, System.Action callback = null)
        {
            base.Initialize();

            var profile = GameSession.PlayerProgress.Profile;
            // Facebook data is used only when the session is authenticated and the stored profile
            // is also marked as Facebook.
            var isFacebook = FacebookManager.Instance.IsAuthenticated && profile.Facebook;
            Nickname.text = isFacebook
                ? FacebookManager.Instance.User.FirstName
                : nickname.IsNotNullOrEmpty() ? nickname : profile.Nickname;
            Avatars.Initialize(avatarID.IsNotNullOrEmpty() ? avatarID : profile.AvatarID, isFacebook);

            _callback = callback;
            
            return this;
        }

        public void HidePlaceholder()
        {
            Placeholder.gameObject.SetActive(false);
        }

        public void ShowPlaceholder()
        {
            Placeholder.gameObject.SetActive(true);
        }

        public void Save()
        {
            // Empty names and names the bad word filter flags are rejected. The field is reset to
            // the stored nickname and the window stays open.
            if (Nickname.text.IsNotNullOrEmpty() && !BWFManager.Contains(Nickname.text))
            {
                Debug.Log($"profile: avatar save - {Avatars.Selected}");
                // The Facebook flag is true only when the selected ID equals "avatar_facebook".
                GameSession.CommandProcessor.Execute(new UpdateProfileCommand(GameSession, Avatars.Selected, Nickname.text, "avatar_facebook".Equals(Avatars.Selected)));
                UIEventManager.OnEvent(new ProfileEvent("ProfileEvent.CHANGED"));
                Close();
            }
            else
            {
                Nickname.text = GameSession.PlayerProgress.Profile.Nickname;
            }
        }

        public override void Close()
        {
            // An empty profile gets the selected avatar and the first 6 characters of the user ID,
            // e.g. "ab12cd34" becomes "ab12cd". Substring throws if the ID is shorter than 6.
            if (GameSession.PlayerProgress.Profile.IsEmpty)
            {
                Debug.Log($"profile: avatar close - {Avatars.Selected}");
                GameSession.CommandProcessor.Execute(new UpdateProfileCommand(GameSession, Avatars.Selected, GameSession.PlayerProgress.UserID.Substring(0, 6)));
                UIEventManager.OnEvent(new ProfileEvent("ProfileEvent.CHANGED"));
            }

            base.Close();
        }

        protected override void OnClosed()
        {
            base.OnClosed();

            _callback?.Invoke();
        }
    }
}
