/*
 * Expedition popup asking to enable notifications. It reports the answer through onComplete: true
 * from the suggest button, false when the popup is dismissed by cancel or by the dark veil.
 */
using System;
using LoadableContent.Expeditions;
using UI.Core.Popup;
using UI.Core.State;

namespace UI.ExpeditionPopups
{
    public class ExpeditionsNotificationSuggestUI : ExpeditionsPopup
    {
        /// <summary>
        /// Invoked without a null check, so Initialize must receive a non-null onComplete.
        /// </summary>
        private Action<bool> _onComplete;
    
        public void Initialize(ExpeditionModel model, Action<bool> onComplete)
        {
            Initialize(model);
            _onComplete = onComplete;
        }

        [UIAction]
        public void OnSuggestClick()
        {
            PlayButtonSound();
            _onComplete.Invoke(true);
            Close();
        }

        private void SetCallback()
        {
            // Added after the base handler has run, so the false answer is delivered through the
            // OnTweenOut handlers rather than immediately.
            OnTweenOut += () => { _onComplete.Invoke(false); };
        }
        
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

        protected override void OnClosed()
        {
            base.OnClosed();
            Destroy();
        }
    }
}
