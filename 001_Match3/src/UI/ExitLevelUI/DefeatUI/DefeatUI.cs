/*
 * Sets up and drives the window shown when a match-3 level is lost. Initialize picks localization
 * keys from the level context and the defeat reason, then stores a close callback. The replay
 * button restarts in the editor, closes when replay isn't allowed, or offers boosters before
 * another try. Closing runs the stored callback, sometimes only after a suggestion window.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using UI;
using UI.BoostersUI;
using Match3;
using System;
using Utils;

namespace UI.ExitLevelUI.DefeatUI
{
    public class DefeatUI : WindowUIBase
    {
        public LocalizedTextModule Header;
        public LocalizedTextModule Description;
        public LocalizedTextModule ReplayBtn;

        Action _closed;

        public WindowUIBase Initialize(Action closed)
        {
            base.Initialize();
            _closed = closed;

            // When the level cannot be replayed, the button shows the continue text instead of
            // replay.
            if (!M3Core.Instance.Match3Context.CanReplayLevel())
            {
                ReplayBtn.UpdateKey("popup.defeat.airballoon.continue");
            }
            else
            {
                ReplayBtn.UpdateKey("popup.defeat.replay");
            }

            if (M3Core.Instance.DefeatReason == DefeatReason.NO_AVAILABLE_MOVES)
            {
                Header.UpdateKey("popup.defeat.no_moves.title");
                Description.UpdateKey("popup.defeat.no_moves.description");
            }
            else
            {
                Header.UpdateKey("popup.defeat.title");
                Description.UpdateKey("popup.defeat.description");
            }

            // In level editor mode the header shows the number of moves used, e.g. "Moves: 12",
            // passed as the key text and replacing the title chosen above.
            if(Constants.Instance.GameLoadType == GameLoadType.LEVEL_EDITOR)
            {
                int movesCount = M3Core.Instance.CreateGameResults(false).turnsUsed;
                Header.UpdateKey($"Moves: {movesCount}");
            }

            return this;
        }

        [UIAction]
        public void OnReplayClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            // The editor restarts directly; a level that can't be replayed closes; otherwise the
            // expedition or the regular booster suggestion is tried. Hide runs after every branch.
            if (Constants.Instance.GameLoadType == GameLoadType.LEVEL_EDITOR)
            {
                M3Core.Instance.LevelEditor_Restart();
            }
            else
            if (!M3Core.Instance.Match3Context.CanReplayLevel())
            {
                OnClosed();
            }
            else if (M3Core.Instance.Match3Context.Type == Match3ContextType.Expeditions)
            {
                ExpeditionsBoosterSuggestUI.TryShow(GameSession, M3Core.Instance.Match3Context);
            }
            else
            {
                BoosterSuggestUI.TryShow(GameSession, M3Core.Instance.Match3Context);
            }
            Hide();
        }

        protected override void OnClosed()
        {
            base.OnClosed();

            // The callback runs at once when lives are infinite now or were at start, or when the
            // context does not spend a life. Otherwise it waits until the suggestion window flow
            // calls it.
            if (M3Core.Instance.Match3Context.GetLivesState().LivesState.IsInfiniteLives() || !M3Core.Instance.Match3Context.SpendLive || M3Core.Instance.IsStartedWithInfiniteLives())
            {
                _closed?.Invoke();
            }
            else
            {
                GameSession.NotificationManager.TryShowSuggestWindow(() => { _closed?.Invoke(); });
            }
        }
    }
}
