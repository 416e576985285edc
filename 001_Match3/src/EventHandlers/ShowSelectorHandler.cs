/*
 * Shows or hides the selector on the world screen. Both handlers go through
 * WorldScreenUI.InitializeAndShow, so the world screen is initialized and shown even for a hide
 * request.
 */
using Events.UIEvents.Town;
using UI.WorldScreen;

namespace EventHandlers
{
    class ShowSelectorHandler : EventHandler<ShowSelectorEvent>
    {
        public override void Handle(GameSession gameSession, ShowSelectorEvent e)
        {
            WorldScreenUI.InitializeAndShow(gameSession).SetSelector(e.Position);
        }
    }
    
    class HideSelectorHandler : EventHandler<HideSelectorEvent>
    {
        public override void Handle(GameSession gameSession, HideSelectorEvent e)
        {
            WorldScreenUI.InitializeAndShow(gameSession).HideSelector();
        }
    }
}
