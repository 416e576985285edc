using UI.Widgets.FortuneWheel;

namespace Events.UIEvents.Town
{
    /// The fortune wheel became active, inactive, finished or waits on an ad: the town shows or hides its widget.
    public class FortuneWheelStateChange : UIEventBase
    {
        public readonly FortuneWheelStateEnum State;

        public FortuneWheelStateChange(FortuneWheelStateEnum state)
        {
            State = state;
        }
    }
}
