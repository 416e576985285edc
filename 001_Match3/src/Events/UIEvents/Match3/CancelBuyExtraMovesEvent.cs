/*
 * A data-free UI event type for a cancelled purchase of extra moves.
 */
namespace Events.UIEvents.Match3
{
    public class CancelBuyExtraMovesEvent : UIEventBase
    {
    }
}
