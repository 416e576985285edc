/*
 * Asks the player to turn on notifications and reports the answer through one Action<bool>. The
 * suggest button sends true; cancel or a tap on the dark veil sends false. The window destroys
 * itself after closing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.NotificationSuggestUI
{
    public class NotificationSuggestUI : WindowUIBase
    {
        private Action<bool> _onComplete;

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            SetCallback();
        }

        public override void OnDarkVeilClicked()
        {
            base.OnDarkVeilClicked();
            SetCallback();
        }

        /// <summary>
        /// The decline result is not invoked here. It is stored in onTweenedOut and delivered
        /// whenever that handler runs, after the base cancel or veil handling above.
        /// </summary>
        private void SetCallback()
        {
            onTweenedOut = () => { _onComplete.Invoke(false); };
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            Destroy();
        }

        public WindowUIBase Initialize(Action<bool> onComplete)
        {
            base.Initialize();

            _onComplete = onComplete;
            return this;
        }

        [UIAction]
        public void OnSuggestClick()
        {
            // Accept is reported before Close is called, so the caller gets true while the window
            // is still open.
            _onComplete.Invoke(true);
            Close();
        }
    }
}
