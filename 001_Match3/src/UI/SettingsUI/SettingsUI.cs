/*
 * The main settings window, with sound and music toggles, version text, a profile avatar, help,
 * profile, a support report, subscription management, Facebook login and logout, and a link to a
 * Facebook page. Initialize fills the controls, picks the avatar view from the saved profile and
 * the Facebook state, and shows the premium button only when subscriptions are enabled. While the
 * window is open, a ProfileEvent of type "ProfileEvent.CHANGED" reruns the avatar choice. A join
 * click arms a close-on-pause flag. The coroutine then tries the app link and falls back to the
 * web page after one second unless a pause was recorded. Pause notifications arrive only while the
 * window is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Utils;

namespace UI.SettingsUI
{
    using Weldavo.Core.Extensions;
    using Welrafen.MCMU.Managers.LocaleManager;
    using Welrafen.Managers.Social;
    using Common;
    using Common.Buttons;
    using Events.UIEvents;
    using JetBrains.Annotations;
    using TMPro;
    using UI.Profile;
    using UI.Profile.Avatar;
    using UnityEngine;
    using UnityEngine.UI;
    
    public class SettingsUI : WindowUIBase
    {
        public ToggleButton SoundButton;
        public ToggleButton MusicButton;

        public TextMeshProUGUI InfoText;

        public GameObject FacebookLoginButton;
        public GameObject FacebookLogoutButton;

        /// <summary>
        /// Exactly one of these three avatar objects is active after UpdateProfile runs.
        /// </summary>
        public Image AvatarIcon;
        public AvatarView AvatarView;
        public AvatarViewFB AvatarViewFB;
        public AvatarConfig AvatarConfig;

        /// <summary>
        /// Optional; when it is null, Initialize skips the subscription check.
        /// </summary>
        public GameObject PremiumButton;

        private bool shouldCloseAtApplicationPause = false;
        private bool leftApp = false;

        public override WindowUIBase Initialize()
        {
            base.Initialize();
            InfoText.text = LocaleManager.Instance.GetText("popup.settings.version", new object[] { Application.version });

            // The lambda makes the toggles play the shared button sound from the current FSM
            // state.
            new SettingsButtonsSetter(SoundButton, MusicButton, () =>
            {
                GameSession.FSM.State.PlayButtonSound();
            }).Initialize(GameSession);

            UpdateFacebook();
            UpdateProfile();
            if (PremiumButton != null)
                PremiumButton.SetActive(GameSession.PremiumManager.IsSubscriptionsEnabled());

            return this;
        }

        private void UpdateProfile()
        {
            // There are three cases. An empty profile shows the plain icon. A Facebook profile
            // uses the Facebook avatar view, but only while Facebook is authenticated. Any other
            // profile, including a Facebook one while logged out, uses the standard avatar view.
            if (GameSession.PlayerProgress.Profile.IsEmpty)
            {
                AvatarIcon.gameObject.SetActive(true);
                AvatarView.gameObject.SetActive(false);
                AvatarViewFB.gameObject.SetActive(false);
            }
            else if (GameSession.PlayerProgress.Profile.Facebook && FacebookManager.Instance.IsAuthenticated)
            {
                AvatarIcon.gameObject.SetActive(false);
                AvatarView.gameObject.SetActive(false);
                AvatarViewFB.gameObject.SetActive(true);
                // Both avatar views load the avatar matching the profile's AvatarID from
                // AvatarConfig.
                AvatarViewFB.Initialize(AvatarConfig.GetAvatar(GameSession.PlayerProgress.Profile.AvatarID));
            }
            else
            {
                AvatarIcon.gameObject.SetActive(false);
                AvatarViewFB.gameObject.SetActive(false);
                AvatarView.gameObject.SetActive(true);
                AvatarView.Initialize(AvatarConfig.GetAvatar(GameSession.PlayerProgress.Profile.AvatarID));
            }
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            // Matched by the type string, so other events and other ProfileEvent types are
            // ignored.
            var profileEvent = e as ProfileEvent;
            if (profileEvent != null && profileEvent.Type == "ProfileEvent.CHANGED")
            {
                UpdateProfile();
            }
        }

        [UsedImplicitly]
        public void OnHelpClick()
        {
            // Null is passed where the expedition settings pass their model.
            UIEventManager.OnEvent(new OpenTechnicsLibraryWindowEvent(null));
            GameSession.FSM.State.PlayOpenSound();

            GameSession.FSM.State.PlayButtonSound();
        }

        [UsedImplicitly]
        public void OnProfileClick()
        {
            // The profile window is opened by event, and this window stays open behind it.
            UIEventManager.OnEvent(new ProfileUIEvent());
            GameSession.FSM.State.PlayOpenSound();

            GameSession.FSM.State.PlayButtonSound();
        }

        [UsedImplicitly]
        public void OnSupportClick()
        {
            GameSession.FSM.State.PlayButtonSound();

            Action onSuccess = () =>
            {
                UiManager.GetOrCreateUi<AppReportUI.AppReportUI>(GameSession).Initialize("app.report.success").ShowWindow();
            };
            
            // In the editor the success window opens at once and no report is sent; elsewhere it
            // waits for ReportProblem's callback.
            if(Application.isEditor)
                onSuccess();
            else
                GameSession.EmailManager.ReportProblem(onSuccess);

            // Closes right away, without waiting for the report callback.
            Close();
        }

        [UsedImplicitly]
        public void OnPremiumClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            // Hands off to the subscriptions page, then closes this window.
            Constants.OpenManageSubscriptionsPage();
            Close();
        }

        [UsedImplicitly]
        public void UpdateFacebook()
        {
            SetFacebookButtonsState(FacebookManager.Instance.IsAuthenticated);
        }

        [UsedImplicitly]
        public void OnFacebookLogIn()
        {
            // The login callback refreshes the buttons whatever the result, because UpdateFacebook
            // re-reads IsAuthenticated.
            FacebookManager.Instance.Login(b => UpdateFacebook(), true);
            GameSession.FSM.State.PlayButtonSound();
        }

        [UsedImplicitly]
        public void OnFacebookLogOut()
        {
            FacebookManager.Instance.Logout();
            // After logout the buttons are set straight to the logged-out state instead of
            // re-reading it.
            SetFacebookButtonsState(false);
            GameSession.FSM.State.PlayButtonSound();
        }

        public void SetFacebookButtonsState(bool logedIn)
        {
            // If the login button is missing, neither button is changed.
            if (FacebookLoginButton == null)
                return;

            FacebookLoginButton.SetActive(!logedIn);
            FacebookLogoutButton.SetActive(logedIn);
        }

        [UsedImplicitly]
        public void OnFacebookJoinClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            // Arms a one-time close on the next pause, which is expected when the link hands off
            // to another app.
            shouldCloseAtApplicationPause = true;
            StartCoroutine(OpenFacebookPage());
        }

        private IEnumerator OpenFacebookPage()
        {
            Application.OpenURL("fb://page/100000000000001");
            // The one-second wait lets the app link background the game; leftApp records whether a
            // pause arrived, and if so the web fallback is skipped.
            yield return new WaitForSeconds(1f);
            if (leftApp)
            {
                leftApp = false;
                yield break;
            }

            Application.OpenURL("https://www.facebook.com/100000000000001/");
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribed only while enabled, so a hidden window does not react to pause changes.
            GameHolder.onApplicationPausedActions += OnApplicationPaused;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            GameHolder.onApplicationPausedActions -= OnApplicationPaused;
        }

        private void OnApplicationPaused(bool pauseStatus)
        {
            // Closes only on a pause after a join click, then disarms so later pauses leave the
            // window open.
            if (shouldCloseAtApplicationPause & pauseStatus)
            {
                Close();
                shouldCloseAtApplicationPause = false;
            }

            // Holds the latest pause state: true on pause and false on resume.
            leftApp = pauseStatus;
        }
    }
}
