/*
 * An expedition settings popup with sound and music toggles, version text, help, a support report,
 * Facebook login and logout, and a link to a Facebook page. Initialize needs the expedition
 * session and sets up the base popup from its model before filling the controls. Opening the
 * Facebook page first tries the app link, waits one second, and falls back to the web page only if
 * no pause was recorded in the meantime. GameHolder delivers pause notifications while the popup
 * is enabled, and a pause that follows a join click closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Expeditions.Managers;
using Utils;

namespace UI.SettingsUI
{
    using Weldavo.Core.Extensions;
    using Welrafen.MCMU.Managers.LocaleManager;
    using Welrafen.Managers.Social;
    using Common;
    using Common.Buttons;
    using Events.UIEvents;
    using ExpeditionPopups;
    using JetBrains.Annotations;
    using LoadableContent.Expeditions;
    using UI.Core.Popup;
    using UnityEngine;

    public class ExpeditionsSettingsUI : ExpeditionsPopup
    {
        private ExpeditionSession _expeditionSession;

        public ToggleButton SoundButton;
        public ToggleButton MusicButton;

        public TMPro.TextMeshProUGUI InfoText;

        public GameObject FacebookLoginButton;
        public GameObject FacebookLogoutButton;

        private bool shouldCloseAtApplicationPause = false;
        private bool leftApp = false;

        public void Initialize(ExpeditionSession expeditionSession)
        {
            Initialize(expeditionSession.ExpeditionModel);
            // The app version is inserted into a localized template.
            InfoText.text = LocaleManager.Instance.GetText("popup.settings.version", new object[] { Application.version });

            // Sound and music toggles are wired through SettingsButtonsSetter, which gets the
            // popup's button sound as the click action.
            new SettingsButtonsSetter(SoundButton, MusicButton, PlayButtonSound).Initialize(GameSession);

            UpdateFacebook();
        }

        [UsedImplicitly]
        public void OnHelpClick()
        {
            UIEventManager.OnEvent(new OpenTechnicsLibraryWindowEvent(_model));
            
            PlayButtonSound();
            PlayOpenSound();
        }

        [UsedImplicitly]
        public void OnSupportClick()
        {
            PlayButtonSound();

            // The report result window is created only inside this callback, using a UI path taken
            // from the model's UIHelper.
            Action onSuccess = () =>
            {
                UiManager.CreateUI<ExpeditionsAppReportUI>(GameSession, _model.UIHelper.GetUIPath("PREF_UI_ExpeditionsAppReportUI"), ui =>
                {
                    ui.Initialize(_model, "app.report.success");
                    ui.ShowWindow();
                });
            };
            
            // In the editor the callback runs at once and no report is sent.
            if(Application.isEditor)
                onSuccess();
            else
                GameSession.EmailManager.ReportProblem(onSuccess);

            // The settings popup closes right away and does not wait for the report callback.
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
            // The callback refreshes the buttons whatever the login result, because UpdateFacebook
            // re-reads IsAuthenticated.
            FacebookManager.Instance.Login(b => UpdateFacebook(), true);
            PlayButtonSound();
        }

        [UsedImplicitly]
        public void OnFacebookLogOut()
        {
            FacebookManager.Instance.Logout();
            // After logout the buttons are set straight to the logged-out state instead of
            // re-reading it.
            SetFacebookButtonsState(false);
            PlayButtonSound();
        }

        public void SetFacebookButtonsState(bool logedIn)
        {
            // If the login button is missing, both buttons are left untouched, including the
            // logout button.
            if (FacebookLoginButton == null)
                return;

            FacebookLoginButton.SetActive(!logedIn);
            FacebookLogoutButton.SetActive(logedIn);
        }

        [UsedImplicitly]
        public void OnFacebookJoinClick()
        {
            PlayButtonSound();
            // Arms a one-time close on the next pause, which is expected when the Facebook link
            // hands off to another app.
            shouldCloseAtApplicationPause = true;
            StartCoroutine(OpenFacebookPage());
        }

        private IEnumerator OpenFacebookPage()
        {
            Application.OpenURL("fb://page/100000000000001");
            // The one-second wait lets the app link move the game to the background; leftApp, set
            // by OnApplicationPaused, shows whether that happened.
            yield return new WaitForSeconds(1);
            if (leftApp)
            {
                // Cleared so a later join click starts without a pause already recorded.
                leftApp = false;
                yield break;
            }

            Application.OpenURL("https://www.facebook.com/100000000000001/");
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribed only while enabled, so a disabled popup does not react to pause changes.
            GameHolder.onApplicationPausedActions += OnApplicationPaused;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            GameHolder.onApplicationPausedActions -= OnApplicationPaused;
        }

        private void OnApplicationPaused(bool pauseStatus)
        {
            // Closes only on a pause after a join click, then disarms so later pauses do nothing.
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
