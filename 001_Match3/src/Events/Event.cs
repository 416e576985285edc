using Events.UIEvents;

namespace Events
{
    /// <summary>A UI event told apart by its type string (e.g. "EnergyEvent.SPEND").</summary>
    public class Event : UIEventBase
    {
        public readonly string Type;

        public Event(string type)
        {
            Type = type;
        }
    }
}
