namespace Events.UIEvents
{
    public abstract class UIEventBase
    {
    }
}
