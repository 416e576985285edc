/*
 * Shows or hides the blocker window according to the event's Show flag. The window is fetched or
 * created first in both cases.
 */
using Welrafen.MCMU.UI;

namespace EventHandlers
{
    class ShowBlockUIHandler : EventHandler<ShowBlockUIEvent>
    {
        public override void Handle(GameSession gameSession, ShowBlockUIEvent e)
        {
            BlockerUI blockerUI = UiManager.GetOrCreateUi<BlockerUI>(gameSession);

            if (e.Show)
            {
                blockerUI.Show();
            }
            else
            {
                blockerUI.Hide();
            }
        }
    }
}
