/*
 * Debug buttons that change the player's Ruby item count by applying deltas through SetDelta, then
 * save progress.
 */
using Utils;

namespace UI.Common.DebugMenu
{
    class GoldDebugPanel : DebugMenuPanel
    {
        [UIAction]
        public void Consume()
        {
            var gold = Constants.Items.Ruby;
            // The delta is the negated current count, so holding 12 applies -12 and leaves zero.
            GameSession.PlayerProgress.Items.SetDelta(gold, -GameSession.PlayerProgress.Items.GetItemCount(gold));
            GameSession.PlayerProgress.SavePlayerProgress(false);
        }

        [UIAction]
        public void Add5()
        {
            var gold = Constants.Items.Ruby;
            GameSession.PlayerProgress.Items.SetDelta(gold, 5);
            GameSession.PlayerProgress.SavePlayerProgress(false);
        }

        [UIAction]
        public void Remove5()
        {
            var gold = Constants.Items.Ruby;
            GameSession.PlayerProgress.Items.SetDelta(gold, -5);
            GameSession.PlayerProgress.SavePlayerProgress(false);
        }
    }
}
