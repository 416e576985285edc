/*
 * Warning window holding two event containers. OK closes the window and then runs the continue
 * container; cancel runs the base cancel and then the close container.
 */
using Events.UIEvents;

namespace UI.AirBalloon
{
    public class AirBalloonWarningUI : WindowUIBase
    {
        #region Fields

        private UIEventsContainer _onContinue;
        private UIEventsContainer _onClose;

        #endregion

        public WindowUIBase Initialize(UIEventsContainer onContinue, UIEventsContainer onClose)
        {
            _onContinue = onContinue;
            _onClose = onClose;

            return this;
        }
        
        [UIAction]
        public void OnOkClick()
        {
            Close();
            // Null-conditional, so Initialize may pass null for either container.
            _onContinue?.Execute();
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            _onClose?.Execute();
        }
    }
}
