using Welrafen.Managers.Social;
using UI.Core.Popup;

namespace UI.LoginFBUI
{
    /// <summary>The town's window that asks the player to log in with Facebook (the mail needs it); closes once the login ends.</summary>
    public class LoginFBUI : WindowUIBase
    {
        [UIAction]
        public void OnLoginClick()
        {
            FacebookManager.Instance.Login(OnFBComplete, true);
        }

        private void OnFBComplete(bool obj)
        {
            Close();
        }
    }
}
