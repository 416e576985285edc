/*
 * Event with no payload; its handler opens the send-lives friends window.
 */
namespace Events.UIEvents
{
    internal class OpenSendFriendsWindowEvent : UIEventBase
    {
    }
}
