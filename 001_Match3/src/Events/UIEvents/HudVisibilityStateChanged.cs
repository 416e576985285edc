namespace Events.UIEvents
{
    public class HudVisibilityStateChanged : UIEventBase
    {
        public readonly bool State;

        public HudVisibilityStateChanged(bool state)
        {
            State = state;
        }
    }
}
