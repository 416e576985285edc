/*
 * Event with no payload; its handler chooses which lives window to open.
 */
namespace Events.UIEvents.Town
{
    public class OpenGetLivesEvent : UIEventBase
    {
    }
}
