/*
 * Event with no payload; its handler opens the ask-lives friends window.
 */
namespace Events.UIEvents
{
    internal class OpenAskFriendsWindowEvent : UIEventBase
    {
    }
}
