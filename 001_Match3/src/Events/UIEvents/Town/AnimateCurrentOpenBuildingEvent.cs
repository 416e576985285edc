namespace Events.UIEvents.Town
{
    public class AnimateCurrentOpenBuildingEvent : UIEventBase
    {
    }
}
