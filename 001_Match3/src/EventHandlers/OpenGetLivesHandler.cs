/*
 * Opens a lives window unless the player has infinite lives. The compact window opens when lives
 * are already at maximum, and the full window opens otherwise.
 */
using Events.UIEvents.Town;
using UI.GetLivesUI;

namespace EventHandlers
{
    internal class OpenGetLivesHandler : EventHandler<OpenGetLivesEvent>
    {
        public override void Handle(GameSession gameSession, OpenGetLivesEvent e)
        {
            // With infinite lives no window is shown at all.
            if (gameSession.PlayerProgress.LivesState.IsInfiniteLives())
            {
                return;
            }

            if (gameSession.PlayerProgress.LivesState.IsMaxLives())
            {
                UiManager.GetOrCreateUi<GetLivesMiniUI>(gameSession).Initialize().ShowWindow();
            }
            else
            {
                UiManager.GetOrCreateUi<GetLivesUI>(gameSession).Initialize().ShowWindow();
            }
        }
    }
}
