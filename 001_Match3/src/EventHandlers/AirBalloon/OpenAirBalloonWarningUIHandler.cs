/*
 * Gets or creates the air balloon warning window and wires the event's continue and close
 * containers into it before showing it.
 */
using Events.UIEvents.AirBalloon;
using UI.AirBalloonUI;

namespace EventHandlers.AirBalloon
{
    public class OpenAirBalloonWarningUIHandler : EventHandler<OpenAirBalloonWarningUIEvent>
    {
        public override void Handle(GameSession gameSession, OpenAirBalloonWarningUIEvent e)
        {
            UiManager.GetOrCreateUi<AirBalloonWarningUI>(gameSession).Initialize(e.OnContinue,e.OnClose).ShowWindow();

        }
    }
}
