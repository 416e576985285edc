/*
 * Applies a requested HUD visibility state, unless the HUD currently blocks activity changes.
 */
using Events.UIEvents;
using UI.TownMainUI;

namespace EventHandlers
{
    class HudVisibilityStateChangedHandler : EventHandler<HudVisibilityStateChanged>
    {
        public override void Handle(GameSession gameSession, HudVisibilityStateChanged e)
        {
            var ui = UiManager.GetUI<HUDUIBase>(true);
            if (ui.BlockHudActivity)
                return;

            ui.SetVisibility(e.State);
        }
    }
}
