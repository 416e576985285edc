/*
 * Expedition popup that starts a Facebook login and closes when the login call reports back.
 */
using Welrafen.Managers.Social;
using UI.Core.Popup;

namespace UI.ExpeditionPopups
{
    public class ExpeditionsLoginFBUI : ExpeditionsPopup
    {
        [UIAction]
        public void OnLoginClick()
        {
            FacebookManager.Instance.Login(OnFBComplete, true);
            PlayButtonSound();
        }

        /// <summary>
        /// Closes whatever the reported bool is.
        /// </summary>
        private void OnFBComplete(bool obj)
        {
            Close();
        }
    }
}
