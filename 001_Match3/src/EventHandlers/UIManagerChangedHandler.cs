/*
 * Turns UI manager changes into HUD visibility requests. The request is true when no windows are
 * visible and false otherwise, and nothing is raised when there is no HUD.
 */
using Events.UIEvents;
using UI.TownMainUI;

namespace EventHandlers
{
    class UIManagerChangedHandler : EventHandler<UIManagerChanged>
    {
        public override void Handle(GameSession gameSession, UIManagerChanged e)
        {
            if (UiManager.GetUI<HUDUIBase>(true) == null)
            {
                return;
            }
            
            UIEventManager.OnEvent(new HudVisibilityStateChanged(e.VisibleWindowsCount <= 0));
        }
    }
}
