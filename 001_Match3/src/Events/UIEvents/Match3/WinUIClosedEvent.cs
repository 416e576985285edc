namespace Events.UIEvents.Match3
{
    /// <summary>
    /// Marker event with no data. Handlers match its exact type.
    /// </summary>
    public class WinUIClosedEvent : UIEventBase
    {
    }
}
