using UI.TownMainUI;

namespace Events.UIEvents
{
    /// Tells the HUD that a visibility behaviour now takes part in whether it is shown.
    public class SetHUDVibilityEvent : UIEventBase
    {
        public readonly HUDUIVibilityBehavior Behavior;

        public SetHUDVibilityEvent(HUDUIVibilityBehavior behavior)
        {
            Behavior = behavior;
        }
    }
}
