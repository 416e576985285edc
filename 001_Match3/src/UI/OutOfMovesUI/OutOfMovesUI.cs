/*
 * Main out-of-moves window. Initialize records the match context, the defeat reason and the counts
 * of earlier paid and ad continues, fills the goals panel and chooses between a normal layout and
 * an ad layout. The ad layout appears only on a first defeat by DID_NOT_COMPLETE_LEVEL, outside
 * air-balloon mode, when the ads manager can show an ad. A failed ad rebuilds the window with ads
 * disabled. Buying runs the extra-turns command, or opens the bank when currency is short. A
 * purchase and a watched ad both close the window and add 5 moves through the match core.
 */
using System.Collections.Generic;
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Weldavo.Core.ComponentProxy.Common.Text;
using Match3;
using Analytics.Events;
using Weldavo.Core.Defines;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Managers.LocaleManager;
using Events.UIEvents;
using LoadableContent.Tournament;
using Match3;
using Managers.Ads;
using UI.Modules.LevelGoals;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UI.OutOfMovesUI
{
    public class OutOfMovesUI : WindowUIBase
    {
        /// <summary>
        /// Earlier paid continues. Any value above 0 rules out the ad offer, and this count sets
        /// the price.
        /// </summary>
        private int _alreadyContinuedTimes;
        /// <summary>
        /// Earlier continues earned by ads. Any value above 0 also rules out the ad offer.
        /// </summary>
        private int _alreadyContinuedTimesByAd;

        private DefeatReason _defeatReason;

        /// <summary>
        /// Every entry in these lists receives the same text, so all listed widgets stay filled
        /// whichever layout is shown.
        /// </summary>
        public List<TextMeshProUGUI> CountTexts;
        public List<PriceButtonComponent> PriceButtons;
        public List<LocalizedTextModule> DescriptionLocalizers;

        public GameObject layout_normal;

        public GameObject layout_ad;

        public LevelGoalsViewComponentProxy LevelGoals;
        
        private Match3ContextBase _context;

        private bool fromTournamentWarning;

        /// <summary>
        /// disableAd forces the normal layout. ShowAd_Fail calls this again with it set to true.
        /// </summary>
        public OutOfMovesUI Initialize(Match3ContextBase context, DefeatReason reason, int alreadyContinuedTimes, int alreadyContinuedTimesByAd, bool disableAd = false)
        {
            base.Initialize();

            _context = context;
            _alreadyContinuedTimes = alreadyContinuedTimes;
            _alreadyContinuedTimesByAd = alreadyContinuedTimesByAd;

            _defeatReason = reason;

            var viewGoals = M3Core.Instance.LevelTasksProgress.GetSortedTasks().Select((task, i) =>
            {
                ILevelTaskData taskData = task.TaskData;
                string iconId = LevelTaskIconsMap.GetIconId(taskData.Type, taskData.BonusType, taskData.Color);
                string text = task.TaskProgressString(true);
                return new LevelGoalModel(iconId, text, task.IsComplete());
            }).ToList();
            
            LevelGoals.Component.Initialize(viewGoals);

            InitVisual(disableAd);

            return this;
        }

        [UIAction]
        public void OnClickBuy()
        {
            GameSession.FSM.State.PlayButtonSound();
            TryBuyExtraMoves();
        }

        private void InitVisual(bool disableAd)
        {
            // Both layouts are hidden first so that re-initializing never leaves the previous one
            // visible; each branch below then turns on exactly one.
            layout_normal.SetActive(false);
            layout_ad.SetActive(false);

            var movesCount = CountMoves();

            CountTexts.Do_iter(a => a.text = $"+{movesCount}");

            if (!disableAd && CanShowAd())
            {
                InitVisual_Ad(movesCount);
            }
            else
            {
                InitVisual_Normal(movesCount);
            }
        }

        private void InitVisual_Normal(int movesCount)
        {
            layout_normal.SetActive(true);

            InitializeBuyButton(_defeatReason, movesCount, false);

            InitializeDescription("moves.run.out.buy", movesCount);
        }

        private void InitVisual_Ad(int movesCount)
        {
            layout_ad.SetActive(true);

            // withAd is false here as well, so the price buttons use the plain question key. The
            // ads manager is told that an AddMoves ad was offered.
            InitializeBuyButton(_defeatReason, movesCount, false);

            InitializeDescription("moves.run.out.ad", movesCount);

            GameSession.AdsManager.OnAdOffered(AdsManager.Placement.AddMoves);
        }

        /// <summary>
        /// Example: a first defeat (0 paid and 0 ad continues) by DID_NOT_COMPLETE_LEVEL outside
        /// air-balloon mode returns AdsManager.CanShow. One earlier continue of either kind returns
        /// false.
        /// </summary>
        private bool CanShowAd()
        {
            if (_alreadyContinuedTimes > 0 || _alreadyContinuedTimesByAd > 0)
            {
                return false;
            }

            if (_defeatReason != DefeatReason.DID_NOT_COMPLETE_LEVEL)
            {
                return false;
            }

            if (M3Core.Instance.Match3Context.Type == Match3ContextType.AirBalloon)
            {
                return false;
            }

            return GameSession.AdsManager.CanShow(AdsManager.Placement.AddMoves);
        }

        private int CountMoves()
        {
            return 5;
        }

        /// <summary>
        /// Sets the key and then the moves count as its parameter on each localizer, e.g. key
        /// moves.run.out.buy with parameter "5".
        /// </summary>
        private void InitializeDescription(string key, int movesCount)
        {
            DescriptionLocalizers.Do_iter(a =>
            {
                a.UpdateKey(key);
                a.SetKeyParamsAndUpdate(movesCount.ToString());
            });
        }

        /// <summary>
        /// Price buttons are hidden only for NO_AVAILABLE_MOVES. For STATE_IS_NOT_STABLE they stay
        /// visible and keep their previous text; only DID_NOT_COMPLETE_LEVEL writes the question
        /// text and the price count into them.
        /// </summary>
        private void InitializeBuyButton(DefeatReason reason, int movesCount, bool withAd)
        {
            var isActive = !(reason == DefeatReason.NO_AVAILABLE_MOVES);
            PriceButtons.Do_iter(a => a.gameObject.SetActive(isActive));
            switch (reason)
            {
                case DefeatReason.DID_NOT_COMPLETE_LEVEL:

                    string text;

                    if (withAd)
                    {
                        text = LocaleManager.Instance.GetText("popup.buy.moves.question_ad_buy", movesCount);
                    }
                    else
                    {
                        text = LocaleManager.Instance.GetText("popup.buy.moves.question", movesCount);
                    }

                    string priceText = Utils.PriceHelper.GetBuyExtraTurnsPrice(GameSession.GameData, _alreadyContinuedTimes).Count.ToString();

                    PriceButtons.Do_iter(a =>
                    {
                        a.text = text;
                        a.PriceText.Get<ITextable>().text = priceText;
                    });
                    break;
            }
        }

        /// <summary>
        /// Same warning flow as the expedition popup: the reopen action sets fromTournamentWarning,
        /// and the direct-cancel callback raises the cancel event and clears it.
        /// </summary>
        public override void OnCancelClick()
        {
            base.OnCancelClick();
            UIEventBase closeEvent = new Events.UIEvents.Match3.CancelBuyExtraMovesEvent();
            M3Core.Instance.TryShowAirBalloonWarning(GameSession,
                new UIEventsContainer(new ActionEvent(() =>
                {
                    ShowWindow();
                    fromTournamentWarning = true;
                })),
                new UIEventsContainer(closeEvent),
                () =>
                {
                    Events.UIEvents.UIEventManager.OnEventAction.Invoke(closeEvent);
                    fromTournamentWarning = false;
                });
        }
        
        private void TryBuyExtraMoves()
        {
            var command = new BuyExtraTurnsCommand(GameSession, _alreadyContinuedTimes, "moar");

            if (fromTournamentWarning)
            {
                _context.GetActiveContentModels<TournamentModel>().ForEach(model => { model.TrackAction("BUTTON_CLICK"); });
            }
            
            var requirementCheckResults = command.CheckPreconditions(GameSession.GameData, GameSession.PlayerProgress);

            var notEnoughItems = requirementCheckResults.Any(r => r == RequirementCheckResult.NotEnoughItems);
            
            // Short currency logs the bank event under the "default" bank, opens the standard bank
            // window and skips the purchase.
            if (notEnoughItems)
            {
                GameSession.BGSEventDispatcher.DispatchEvent(
                    new BankEvent(
                        "default",
                        "SHOW",
                        GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex,
                        "OUT_OF_MOVES")
                );
                UIEventManager.OnEvent(new OpenBankWindowEvent());
                return;
            }

            Match3.M3Core.Instance.Match3Context.OnBuyExtraTurns();

            // Uses the unchanged _alreadyContinuedTimes and is read before the command executes,
            // so it matches the price the command was built for.
            var priceCount = Utils.PriceHelper.GetBuyExtraTurnsPrice(GameSession.GameData, _alreadyContinuedTimes).Count;

            GameSession.CommandProcessor.Execute(command);

            Close();
            Match3.M3Core.Instance.TurnsManager.OnBuyExtraTurns(CountMoves(), priceCount);
            Match3.M3Core.Instance.OnGridStableManagers.OnGridStable();
            Match3.M3Core.Instance.OnMovesBought(CountMoves(), priceCount);
        }

        [UICallback]
        public void ShowAd()
        {
            // The ad result arrives later through ShowAd_Success or ShowAd_Fail.
            GameSession.AdsManager.Show(
                AdsManager.Placement.AddMoves,
                ShowAd_Success,
                ShowAd_Fail);
        }

        private void ShowAd_Success(IronSourcePlacement placement)
        {
            // Closes the window, then grants the same 5 moves through the ad path of the turns
            // manager. It also runs the stable-grid handlers again and reports the ad reward.
            Close();
            Match3.M3Core.Instance.TurnsManager.OnMoveAddedByAd(CountMoves());
            Match3.M3Core.Instance.OnGridStableManagers.OnGridStable();
            
            Match3.M3Core.Instance.OnMovesAddByAd(CountMoves());
        }

        private void ShowAd_Fail()
        {
            // Rebuilds the whole window with disableAd set. The player falls back to the paid
            // layout with the same counts and reason.
            Initialize(_context, _defeatReason, _alreadyContinuedTimes, _alreadyContinuedTimesByAd, true);
        }
    }
}
