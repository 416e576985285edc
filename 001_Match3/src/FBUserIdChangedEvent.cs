/*
 * Empty UI event that FBUserIdChangedHandler handles.
 */
using Events.UIEvents;

public class FBUserIdChangedEvent : UIEventBase
{
}
