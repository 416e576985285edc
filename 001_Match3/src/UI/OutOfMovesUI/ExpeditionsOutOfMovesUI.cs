/*
 * Out-of-moves popup for expedition levels. Initialize stores the match context, the defeat reason
 * and how many times the player has already continued, fills the goals panel from the sorted level
 * tasks and configures the buy button. Buying checks the purchase command's preconditions. If the
 * player lacks currency it opens the expedition bank; otherwise it runs the command and grants
 * moves through the match core. Cancelling may go through the air-balloon warning, which can
 * reopen this window and flag a later purchase for tournament tracking.
 */
using System;
using Weldavo.Core.Extensions;
using Events.UIEvents;
using Events.UIEvents.Match3;
using LoadableContent.Tournament;
using Match3;
using Analytics.Events;
using UI.Bank.BundleBankUI;
using UI.Core.Popup;
using UI.Modules.LevelGoals;
using UI.Components.Module;
using UnityEngine;
using TMPro;
using UI.Bank;
using LoadableContent.Expeditions.UI;

namespace UI.OutOfMovesUI
{
    public class ExpeditionsOutOfMovesUI : ExpeditionsPopup
    {

        /// <summary>
        /// Number of earlier paid continues. It selects the price and is handed to the purchase
        /// command.
        /// </summary>
        private int _alreadyContinuedTimes;
        /// <summary>
        /// Set when the window was reopened from the air-balloon warning, so that a later purchase
        /// is tracked as a tournament button click.
        /// </summary>
        private bool _fromTournamentWarning;

        public TextMeshProUGUI PriceText;

        public GameObject AddMoves;

        public LevelGoalsViewComponent LevelGoals;

        private DefeatReason _defeatReason;

        private Match3ContextBase _context;

        public void Initialize(LoadableContent.Expeditions.ExpeditionModel model, Match3ContextBase context, DefeatReason reason, int alreadyContinuedTimes)
        {
            base.Initialize(model);
            _context = context;
            _alreadyContinuedTimes = alreadyContinuedTimes;
            _defeatReason = reason;
            // Each task becomes a goal model with its icon, progress text and completion state, in
            // the order GetSortedTasks returns.
            var viewGoals = Match3.M3Core.Instance.LevelTasksProgress.GetSortedTasks().Select((task, i) =>
            {
                ILevelTaskData taskData = task.TaskData;
                string iconId = LevelTaskIconsMap.GetIconId(taskData.Type, taskData.BonusType, taskData.Color);
                string text = task.TaskProgressString(true);
                return new LevelGoalModel(iconId, text, task.IsComplete());
            }).ToList();
            LevelGoals.Initialize(viewGoals);
            InitVisual();
        }


        [UIAction]
        public void OnClickBuy()
        {
            PlayButtonSound();
            TryBuyExtraMoves();
        }

        private void InitVisual()
        {
            var movesCount = CountMoves();

            InitializeBuyButton(_defeatReason, movesCount, false);
        }

        /// <summary>
        /// Every purchase grants a fixed 5 moves. The same value feeds both the turns manager and
        /// the bought-moves report.
        /// </summary>
        private int CountMoves()
        {
            return 5;
        }

        /// <summary>
        /// Reasons not listed in the switch leave AddMoves in its previous state. The shown price
        /// is the item count of the extra-turns price for the current number of earlier continues.
        /// </summary>
        private void InitializeBuyButton(DefeatReason reason, int movesCount, bool withAd)
        {
            switch (reason)
            {
                case DefeatReason.DID_NOT_COMPLETE_LEVEL:
                    AddMoves.SetActive(true);
                    PriceText.text = Utils.PriceHelper.GetBuyExtraTurnsPrice(GameSession.GameData, _alreadyContinuedTimes).Count.ToString();
                    break;
                case DefeatReason.NO_AVAILABLE_MOVES:
                case DefeatReason.STATE_IS_NOT_STABLE:
                    AddMoves.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// The first container's action re-shows this window and raises the tournament flag. The
        /// final callback sends the cancel event straight to UIEventManager and clears the flag.
        /// </summary>
        public override void OnCancelClick()
        {
            base.OnCancelClick();
            UIEventBase closeEvent = new CancelBuyExtraMovesEvent();
            Match3.M3Core.Instance.TryShowAirBalloonWarning(GameSession,
                new UIEventsContainer(new ActionEvent(() =>
                {
                    ShowWindow();
                    _fromTournamentWarning = true;
                })),
                new UIEventsContainer(closeEvent),
                () =>
                {
                    UIEventManager.OnEventAction.Invoke(closeEvent);
                    _fromTournamentWarning = false;
                });
        }

        private void TryBuyExtraMoves()
        {
            var command = new BuyExtraTurnsCommand(GameSession, _alreadyContinuedTimes, "expedition_moar");

            // Only purchases made after returning from the warning are reported to each active
            // tournament model.
            if (_fromTournamentWarning)
            {
                _context.GetActiveContentModels<TournamentModel>().ForEach(model => { model.TrackAction("BUTTON_CLICK"); });
            }
            
            var requirementCheckResults = command.CheckPreconditions(GameSession.GameData, GameSession.PlayerProgress);
            var notEnoughItems = requirementCheckResults.Any(r => r == RequirementCheckResult.NotEnoughItems);

            // Lacking currency logs a bank SHOW event for this expedition and the current level,
            // opens the expedition bank and skips the purchase entirely.
            if (notEnoughItems)
            {
                GameSession.BGSEventDispatcher.DispatchEvent(
                    new BankEvent(
                        _model.ID,
                        "SHOW",
                        GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex,
                        "OUT_OF_MOVES")
                );
                ExpeditionsBundleBankUI.TryOpenBank(GameSession, _model);
                return;
            }

            Match3.M3Core.Instance.Match3Context.OnBuyExtraTurns();

            // The price is read with the same continue count the command was built with, before
            // the command executes.
            var priceCount = Utils.PriceHelper.GetBuyExtraTurnsPrice(GameSession.GameData, _alreadyContinuedTimes).Count;

            GameSession.CommandProcessor.Execute(command);

            // After the command runs, the window closes and the 5 moves go to the turns manager.
            // The stable-grid handlers run again and the purchase is reported. Then the expedition
            // character overlay is raised through RejectOverlayUI.
            Close();
            Match3.M3Core.Instance.TurnsManager.OnBuyExtraTurns(CountMoves(), priceCount);
            Match3.M3Core.Instance.OnGridStableManagers.OnGridStable();
            Match3.M3Core.Instance.OnMovesBought(CountMoves(), priceCount);
            UIEventManager.OnEvent(new RejectOverlayUI(new ExpeditionCharacterInjection(_model, "CharacterOverlay", "Overlay")));
        }
        
        /// <summary>
        /// Empty override: a tap on the dark veil neither closes nor cancels this popup.
        /// </summary>
        public override void OnDarkVeilClicked() 
        {
            
        }
    }
}
