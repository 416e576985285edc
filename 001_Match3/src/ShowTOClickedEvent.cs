/*
 * UI event carrying the id of the item that was clicked.
 */
using Events.UIEvents;

public class ShowTOClickedEvent : UIEventBase
{
    public readonly string Id;

    public ShowTOClickedEvent(string id)
    {
        Id = id;
    }
}
