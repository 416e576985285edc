/*
 * Shows a terms-acceptance popup that can only be left by accepting: viewing the terms or
 * dismissing the popup opens a new copy, and only the accept button records consent through a
 * SetGDPRStateCommand run by the session's command processor. TryShow does nothing when player
 * progress already marks consent, while Show always opens the popup.
 */
using Welrafen.MCMU.Managers.LocaleManager;
using UI.Common;
using UnityEngine;
using Utils;

namespace Managers.GDPR
{
    public static class GdprManager
    {
        public static void TryShow(GameSession gameSession)
        {
            if(IsAccepted(gameSession.PlayerProgress))
            {
                return;
            }

            Show(gameSession);
        }

        public static void Show(GameSession gameSession)
        {
            CreatePopup(gameSession);
        }

        private static void CreatePopup(GameSession gameSession)
        {
            string title = LocaleManager.Instance.GetText("accept.terms.title");
            string message = LocaleManager.Instance.GetText("accept.terms.message");
            string okText = LocaleManager.Instance.GetText("accept.terms.ok");
            string showTermsText = LocaleManager.Instance.GetText("accept.terms.show_terms");
            MNPopup popup = new MNPopup(title, message);
            // Opens the terms and immediately builds a fresh popup, so it is still waiting when
            // the player returns.
            popup.AddAction(showTermsText, () =>
            {
                Debug.Log("GDPR window: show tearms of use");
                Constants.OpenTermsOfService();
                // dont close except quitting of app
                CreatePopup(gameSession);
            });
            popup.AddAction(okText, () =>
            {
                Debug.Log("GDPR window: accept");
                Accept(gameSession);
            });
            // Dismissing never closes the flow; a new popup replaces the dismissed one.
            popup.AddDismissListener(() =>
            {
                Debug.Log("GDPR window: dismiss. Quit the application");
                // dont close except quitting of app
                CreatePopup(gameSession);
            });
            popup.Show();
        }

        private static void Accept(GameSession gameSession)
        {
            SetGDPRStateCommand command = new SetGDPRStateCommand(true);
            gameSession.CommandProcessor.Execute(command);
        }

        public static bool IsAccepted(PlayerProgress playerProgress)
        {
            return playerProgress.GdprState.IsAccepted;
        }

    }
}
