/*
 * A data-free UI event type for a change in the match-3 turn count.
 */
using Match3;

namespace Events.UIEvents.Match3
{
    public class TurnCountChangedEvent : UIEventBase
    {
    }
}
