namespace Events.UIEvents
{
    public class OpenSettingsWindowEvent : UIEventBase
    {
    }
}
