using Events.UIEvents;

namespace UI
{
    /// The player's profile changed (Type "ProfileEvent.CHANGED"): screens showing it refresh.
    public class ProfileEvent : UIEventBase
    {
        public readonly string Type;

        public ProfileEvent(string type)
        {
            Type = type;
        }
    }
}
