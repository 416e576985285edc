/*
 * A data-free UI event type named for the TO leader win animation.
 */
namespace Events.UIEvents.Town
{
    public class TOLeaderWinAnimationEvent : UIEventBase
    {
    }
}
