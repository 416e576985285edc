/*
 * UI event carrying the Facebook id of a user who has just logged in.
 */
using Events.UIEvents;

public class FacebookLoginnedEvent : UIEventBase
{
    public string facebookId;

    public FacebookLoginnedEvent(string id)
    {
        facebookId = id;
    }
}
