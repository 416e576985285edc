/*
 * A request to open the air balloon warning. It carries the event containers to run on continue
 * and on close.
 */
using Welrafen.MCMU.UI;

namespace Events.UIEvents.AirBalloon
{
    public class OpenAirBalloonWarningUIEvent : UIEventBase
    {
        public UIEventsContainer OnContinue { get; }
        public UIEventsContainer OnClose { get; }

        public OpenAirBalloonWarningUIEvent(UIEventsContainer onContinue, UIEventsContainer onClose)
        {
            OnContinue = onContinue;
            OnClose = onClose;
        }
    }
}
