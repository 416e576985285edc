/*
 * A data-free UI event type named for the out-of-moves window closing.
 */
namespace Events.UIEvents.Match3
{
    public class OutOfMovesUIClosedEvent : UIEventBase
    {
    }
}
