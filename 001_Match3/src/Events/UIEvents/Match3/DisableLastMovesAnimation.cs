/*
 * A data-free UI event type named for disabling the last-moves animation.
 */
namespace Events.UIEvents.Match3
{
    public class DisableLastMovesAnimation : UIEventBase
    {
    }
}
