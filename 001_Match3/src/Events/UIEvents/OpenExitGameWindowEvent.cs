namespace Events.UIEvents
{
    public class OpenExitGameWindowEvent : UIEventBase
    {
    }
}
