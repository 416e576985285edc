// The player's progress was synchronised with the server ("SynchroEvent.REFRESH": the views should refresh).
namespace Events.UIEvents
{
    public class SynchroEvent : UIEventBase
    {
        public readonly string Type;

        public SynchroEvent(string type)
        {
            Type = type;
        }
    }
}
