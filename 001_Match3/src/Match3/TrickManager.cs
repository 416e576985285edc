/*
 * Handles clicks on trick buttons and applies the chosen trick to the board. OnTrickClicked
 * ignores clicks while a logic process exists and cancels HINT mode if it is active; otherwise it
 * opens the buy flow when the item count is zero. Color, bomb and hammer switch to HINT state, set
 * trick input and select the button, so a later board tap is expected to call UseTrick with a
 * cell, while purge calls UseTrick at once. Each successful use starts its logic process, runs a
 * UseTrickCommand through the session's command processor and notifies the grid-stable managers.
 */
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Events.UIEvents.Match3;
using UI;
using UI.DescriptionUI;
using UnityEngine;
using LoadableContent.Confectum;
using LoadableContent.MagicPouch;

namespace Match3
{
    public class TrickManager
    {
        /// <summary>
        /// NONE means no trick is pending; HINT means a trick that needs a target cell is waiting
        /// for a tap.
        /// </summary>
        private enum State
        {
            NONE,
            HINT,
        }

        private readonly GameSession _gameSession;
        private Match3TrickUsageHintUI _hintUI;
        private Match3MainUI _match3MainUI;
        private State _state;

        /// <summary>
        /// Fetched on first access and cached once the lookup returns a non-null UI.
        /// </summary>
        private Match3MainUI Match3MainUI
        {
            get
            {
                if (_match3MainUI == null)
                {
                    _match3MainUI = UiManager.GetUI<Match3MainUI>(false);
                }
                return _match3MainUI;
            }
        }

        public TrickManager(GameSession gameSession)
        {
            _gameSession = gameSession;
        }
        
        public void OnTrickClicked(string trickId)
        {
            if(M3Core.Instance.ProcessManager.ProcessExists()) return;
            
            // In HINT state, any trick click, including one on a different trick, only cancels the
            // pending mode.
            if (_state == State.HINT)
            {
                CancelUseTrickMode();
                return;
            }
            
            M3Core.Instance.TutorialManager.OnTrickSelected(trickId);

            TryStartUseTrick(trickId);
        }

        private void TryStartUseTrick(string trickId)
        {
            var template = _gameSession.GameData.GetTrickTemplate(trickId);
            
            // Passed to the item count call together with the trick's item id; its result decides
            // whether the buy flow opens.
            var greatHatResearch = M3Core.Instance.Match3Context.CanUseFreeBoosters;
            var trickCount = _gameSession.PlayerProgress.Items.GetItemCountWithTransient(template.ItemId, greatHatResearch);
            if (trickCount == 0)
            {
                ShowBuyTrickUI(template);
                return;
            }

            StartUseTrick(trickId);
        }

        private void ShowBuyTrickUI(TrickTemplate template)
        {
            // Plays the open sound, raises the unavailable-trick UI event, then resets to NONE.
            _gameSession.FSM.State.PlayOpenSound();
            UIEventManager.OnEvent(new UnavailableTricksClickedEvent(template));
            CancelUseTrickMode();
        }

        private void StartUseTrick(string trickId)
        {
            // Unknown ids do nothing and leave the state unchanged.
            switch (trickId)
            {
                case "trickColor":
                case "trickBomb":
                case "trickHummer":
                    SetUseTrickMode(trickId);
                    break;
                
                case "trickPurge":
                    // Purge needs no target, so it is applied immediately at IPoint.NAN.
                    UseTrick(trickId, IPoint.NAN);
                    break;
            }
        }

        private void SetUseTrickMode(string trickId)
        {
            _state = State.HINT;
            ShowTrickUsageText();

            M3Core.Instance.InputManager.SetInputStateUseTrickI(trickId);
            Match3MainUI.TrickPanelHorizontal.SelectTrick(trickId);
        }

        /// <summary>
        /// Restores common input, hides the usage text and any hint, and deselects all trick
        /// buttons.
        /// </summary>
        private void CancelUseTrickMode()
        {
            _state = State.NONE;

            M3Core.Instance.InputManager.SetInputStateCommon();
            
            HideTrickUsageText();
            M3Core.Instance.HintManager.HideHint();
            Match3MainUI.TrickPanelHorizontal.DeselectAll();
        }

        private void ShowTrickUsageText()
        {
            // The hint UI is created and initialized only once, then reused.
            if (_hintUI == null)
            {
                _hintUI = UiManager.GetOrCreateUi<Match3TrickUsageHintUI>(_gameSession);
                _hintUI.Initialize();
            }
            
            _hintUI.Show();
        }

        private void HideTrickUsageText()
        {
            if (_hintUI == null) return;
            
            _hintUI.Hide();
        }

        public void UseTrick(string trickId, IPoint pos)
        {
            // Starts as true, so the mode is left after every path except a rejected hammer
            // target, which keeps HINT state and trick input in place.
            bool trickCanceled = true;
            switch (trickId)
            {
                case "trickColor":
                    if (CanUseTrickColorOnPos(pos)) UseTrickColor(pos);
                    else trickCanceled = true;
                    break;
                
                case "trickBomb":
                    if (CanUseTrickBombOnPos(pos)) UseTrickBomb(pos);
                    else trickCanceled = true;
                    break;
                
                case "trickHummer":
                    if (CanUseTrickHammerOnPos(pos)) UseTrickHammer(pos);
                    else trickCanceled = false;
                    break;
                
                case "trickPurge":
                    if (CanUseTrickPurge()) UseTrickPurge();
                    else
                    {
                        ShowAlertUICantusePurge();
                        trickCanceled = true;
                    }

                    break;
            }

            if (trickCanceled) CancelUseTrickMode();
        }

        private bool CanUseTrickColorOnPos(IPoint pos)
        {
            var cell = M3Core.Instance.Grid.GetCellSafe(pos.X, pos.Y);
            
            if (cell == null) return false;
            if (cell.Chip == null) return false;
            if (!cell.Chip.IsValidForTrickColor()) return false;

            return true;
        }

        private void UseTrickColor(IPoint pos)
        {
            var cell = M3Core.Instance.Grid.GetCell(pos.X, pos.Y);
            // The color trick process is given the matching value of the tapped chip.
            M3Core.Instance.ProcessManager.StartLogicProcess(new UseTrickColor_LogicProcess(cell.Chip.Properties.MatchingValue));
            _gameSession.CommandProcessor.Execute(new UseTrickCommand("trickColor", false, M3Core.Instance.Match3Context));
            M3Core.Instance.OnGridStableManagers.OnTrickUsed();
        }

        private bool CanUseTrickHammerOnPos(IPoint pos)
        {
            if (M3Core.Instance.BlanketManager.BlanketExists(pos)) return false;
            // While the tutorial overrides trick usage, only the first highlighted position of the
            // current step is accepted.
            if (M3Core.Instance.TutorialManager.IsTrickUsageBehaviourOverrided &&
                pos != M3Core.Instance.TutorialManager.CurStep.additionalPosesToHighlight[0])
            {
                return false;
            }
            
            var cell = M3Core.Instance.Grid.GetCellSafe(pos.X, pos.Y);
            
            if (cell == null) return false;
            if (cell.Chip == null) return false;
            if (!cell.Chip.IsValidForTrickHammer()) return false;

            return true;
        }

        private void UseTrickHammer(IPoint pos)
        {
            var cell = M3Core.Instance.Grid.GetCell(pos.X, pos.Y);
            M3Core.Instance.ProcessManager.StartLogicProcess(new UseTrickHummer_LogicProcess(cell));
            
            // The tutorial's free flag goes into the command, and, combined with any transient
            // hammer items, into M3Core.OnTrickUsed.
            var isFree = M3Core.Instance.TutorialManager.IsTrickUsageFree;
            _gameSession.CommandProcessor.Execute(new UseTrickCommand("trickHummer", isFree, M3Core.Instance.Match3Context));
            M3Core.Instance.OnGridStableManagers.OnTrickUsed();

            M3Core.Instance.TutorialManager.OnTrickHummerUsed();

            M3Core.Instance.OnTrickUsed("trickHummer", isFree || _gameSession.PlayerProgress.Items.GetTransientCount("trickHummer") > 0);
        }
        
        private bool CanUseTrickBombOnPos(IPoint pos)
        {
            var cell = M3Core.Instance.Grid.GetCellSafe(pos.X, pos.Y);
            
            if (cell == null) return false;
            if (cell.Chip == null) return false;
            if (!cell.Chip.IsValidForTrickBomb()) return false;

            return true;
        }
        
        private void UseTrickBomb(IPoint endPoint)
        {
            // The bomb process receives the tapped position rather than a cell.
            M3Core.Instance.ProcessManager.StartLogicProcess(new UseTrickBomb_LogicProcess(endPoint));
            _gameSession.CommandProcessor.Execute(new UseTrickCommand("trickBomb", false, M3Core.Instance.Match3Context));
            M3Core.Instance.OnGridStableManagers.OnTrickUsed();
        }
        
        private bool CanUseTrickPurge()
        {
            // Purge is allowed only when at least one chip on the grid is valid for it; otherwise
            // UseTrick shows an alert.
            return M3Core.Instance.Grid.CountChipsByFunc(chip => chip.IsValidForTrickPurge()) > 0;
        }

        private void UseTrickPurge()
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new UseTrickPurge_LogicProcess());
            _gameSession.CommandProcessor.Execute(new UseTrickCommand("trickPurge", false, M3Core.Instance.Match3Context));
            M3Core.Instance.OnGridStableManagers.OnTrickUsed();
        }
        
        private void ShowAlertUICantusePurge()
        {
            var textKey = "CantUseTrickPurge";
            UiManager.GetOrCreateUi<DescriptionUI>(_gameSession).Initialize(textKey).ShowWindow();
        }
    }
}
