/*
 * A data-free UI event type named for opening the exit window.
 */
namespace Events.UIEvents.Match3
{
    public class OpenExitWindowEvent : UIEventBase
    {
    }
}
