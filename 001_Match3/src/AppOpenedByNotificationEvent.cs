using Events.UIEvents;

// the player opened the game by tapping a local notification; notificationType says which ("spinWheel", "getBalloon")
public class AppOpenedByNotificationEvent : UIEventBase
{
    public readonly string notificationType;

    public AppOpenedByNotificationEvent(string notificationType)
    {
        this.notificationType = notificationType;
    }
}
