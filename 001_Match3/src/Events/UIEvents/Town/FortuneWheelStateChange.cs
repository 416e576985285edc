using UI.Widgets.FortuneWheel;

namespace Events.UIEvents.Town
{
    /// <summary>The fortune wheel became active, advertised, finished or inactive; the town shows or hides its widget.</summary>
    public class FortuneWheelStateChange : UIEventBase
    {
        public readonly FortuneWheelStateEnum State;

        public FortuneWheelStateChange(FortuneWheelStateEnum state)
        {
            State = state;
        }
    }
}
