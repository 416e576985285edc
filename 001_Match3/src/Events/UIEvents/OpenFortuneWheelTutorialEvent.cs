namespace Events.UIEvents
{
    public class OpenFortuneWheelTutorialEvent : UIEventBase
    {
    }
}
