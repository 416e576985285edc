/*
 * A data-free UI event type named for opening the restart window.
 */
namespace Events.UIEvents.Match3
{
    public class OpenRestartWindowEvent : UIEventBase
    {
    }
}
