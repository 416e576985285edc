/*
 * Confirmation window that holds two event containers: OK closes the window and then executes
 * onContinue, while cancel runs the base cancel handling and then onClose.
 */
using Events.UIEvents;
using UnityEngine;

namespace UI.AirBalloonUI
{
    public class AirBalloonWarningUI : WindowUIBase
    {
        private UIEventsContainer _onClose;
        private UIEventsContainer _onContinue;

        
        /// <summary>
        /// Either container may be null; a null container is simply skipped.
        /// </summary>
        public WindowUIBase Initialize(UIEventsContainer onContinue,UIEventsContainer onClose)
        {
            _onContinue = onContinue;
            _onClose = onClose;
            return this;
        }
        
        [UIAction]
        public void OnOkClick()
        {
            Close();
            _onContinue?.Execute();
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            _onClose?.Execute();
        }
    }
}
