/*
 * Reacts to the app being opened from a notification: "spinWheel" closes all windows and opens the
 * fortune wheel, "getBalloon" only closes windows, and any other type does nothing.
 */
using Events.UIEvents;

public class AppOpenedByNotificationHandler : 
  EventHandlers.EventHandler<AppOpenedByNotificationEvent>
{
  public override void Handle(GameSession gameSession, AppOpenedByNotificationEvent e)
  {
    if (e.notificationType == "spinWheel")
    {
      UiManager.CloseAllWindows();
      UIEventManager.OnEvent((UIEventBase) new OpenFortuneWheelWindowEvent());
    }
    else
    {
      if (!(e.notificationType == "getBalloon"))
        return;
      UiManager.CloseAllWindows();
    }
  }
}
