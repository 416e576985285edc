namespace Events.UIEvents
{
    public class OpenBankWindowEvent : UIEventBase
    {
    }
}
