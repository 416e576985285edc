/*
 * Runs a puzzle event's game state on top of LCModel, keeping points, the count of claimed rewards
 * and the tutorial flag in PuzzleStateData. Saga level wins that match a PointsTriggers entry add
 * points and send a CURRENCY_GOT event. OnChainAggregate queues the matching event chain entries
 * (points reward, ready popup, town tutorial) for each aggregate state. GetActiveRewards keeps
 * returning the same reward until CompleteCurrentReward raises the claimed count, and ShowReward
 * opens the gift or chest window for it. GetInjection and GetLoadingUIPath supply UI paths for the
 * select-level overlay and the loading screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Weldavo.Animation;
using Weldavo.Timing;
using Welrafen.MCMU;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.Managers.OfferManager;
using Cysharp.Threading.Tasks;
using GameEvents.Puzzle.UI;
using LoadableContent.Core;
using LoadableContent.Core.Manifest.Entries;
using LoadableContent.Puzzle.Logic;
using Match3;
using UI;
using UI.Common;
using UI.Components.Module;
using UI.ExitLevelUI.SelectLevelUI;
using UI.HighlightUI;
using UI.Prize;
using UI.TownMainUI;
using UI.Widgets.PuzzleWidget;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.U2D;
using Utils;
using Random = System.Random;

namespace GameEvents.Puzzle.Logic
{
    public class PuzzleModel : LCModel
    {
        #region Fields
		/// <summary>
		/// Divisor for GetProgressState, so completion is measured against this fixed count rather
		/// than the length of PuzzleData.Data.
		/// </summary>
		public const int PuzzlesCount = 10;
        private readonly PuzzleEventSender _sender;
        
        /// <summary>
        /// GetRewardTrigger checks these in list order, so the first trigger whose IsTriggered
        /// accepts the level wins. Its Count is the points granted, and a RewardId of "Premium"
        /// selects the premium points window.
        /// </summary>
        public List<PointsTrigger.RewardTrigger> PointsTriggers = new List<PointsTrigger.RewardTrigger>()
        {
            new PointsTrigger.RewardTrigger(PointsTrigger.Trigger.LocalHouseLevelEquals, 3, 2, "Simple"),
            new PointsTrigger.RewardTrigger(PointsTrigger.Trigger.LocalHouseLevelEquals, 8, 6, "Premium"),
        };
        #endregion

        #region Properties
        
        public PuzzleConfig PuzzleConfig => Config as PuzzleConfig;
        public PuzzleStateData PuzzleData => Data as PuzzleStateData;
        public int Points => PuzzleData.Points;
        public List<RewardsPack> Reward => PuzzleConfig.Reward;
        public int Rewards => PuzzleData.Rewards;
        public override bool TutorialComplete => PuzzleData.TutorialCompleted;
        #endregion

        public PuzzleModel(GameSession session, ILCConfig config, LCData data, IManifestEntry entry) : base(session, config, data, entry)
        {
            // Built once per model and returned by GetEventSender; OnLevelWin also sends through
            // it.
            _sender = new PuzzleEventSender(GameSession, data);
        }

        #region Model

        public override bool Start()
        {
            base.Start();
            // Until the tutorial is completed, every start puts points back to InitPointsCount and
            // resets the state data.
            if (!TutorialComplete)
            {
                ResetToTutorialState();
            }

            return true;
        }

        #region Points

        public void AddPoints(int points)
        {
            PuzzleData.Points += points;
        }

        public void SetPoints(int points)
        {
            PuzzleData.Points = points;
        }
        #endregion
        
        #region Rewards

        public void ResetRewards()
        {
            PuzzleData.Rewards = 0;
        }
        
        #endregion
        
        #region Tutorial
        
        public void CompleteTutorial()
        {
            PuzzleData.CompleteTutorial();
        }
        #endregion

        #region Utility

        public RewardsPack GetActiveRewards()
        {
            var completedCount = GetCompletedCount();
            return GetActiveRewards(completedCount);
        }

        public RewardsPack GetActiveRewards(int completedCount)
        {
            // Counts the thresholds the completed count has reached. With thresholds {3, 6, 10}
            // and 7 completed, completedReward is 2. If Rewards is 1, Reward[1] is returned; if
            // Rewards is already 2, the result is null.
            var completedReward = PuzzleData.NumericsOfRewards.Count(i => completedCount >= i);
            if (PuzzleData.Rewards < completedReward)
                return PuzzleConfig.Reward[PuzzleData.Rewards];

            return null;
        }

        public void ResetToTutorialState()
        {
            PuzzleData.Points = PuzzleConfig.InitPointsCount;
            PuzzleData.Reset();
        }

        /// <summary>
        /// With 4 completed puzzles this gives 4 / 10f = 0.4; the float cast keeps integer division
        /// from truncating to 0.
        /// </summary>
        public float GetProgressState() => GetCompletedCount() / (float)PuzzlesCount;

        private int GetCompletedCount() => 
            PuzzleData.Data.Count(data => data.IsCompleted);

        #endregion
        #endregion

        #region Aggregate

        public override void OnLevelWin(Match3.Match3ContextBase context)
        {
            // Only saga wins grant points; any other context type returns before the trigger
            // lookup.
            if (context.Type != Match3ContextType.Saga)
            {
                return;
            }

            var currentLevelIndex = context.LevelStructure.GetLevelInd();
            var trigger = GetRewardTrigger(currentLevelIndex);
            
            // Adds the trigger's Count directly and reports it as CURRENCY_GOT, with the count as
            // text.
            if (trigger != null)
            { 
                var count = trigger.Count;
                PuzzleData.Points += count;
                _sender.Send("CURRENCY_GOT", count.ToString());
            }
        }

        public void ShowReward(RewardsPack rewardsPack, Action callback)
        {
            // The last configured reward always opens the chest window; every earlier one opens
            // the gift window.
            if (rewardsPack == PuzzleConfig.Reward.Last())
            {
                ShowChestReward(rewardsPack, callback);
                return;
            }

            // Picks the icon by claimed count: Rewards of 1 gives gift_1, and any other value,
            // including 0 or 2, gives gift_2.
            var id = PuzzleData.Rewards == 1 ? "gift_1" : "gift_2";
            ShowGiftReward(rewardsPack, id, callback);
        }

        public void ShowGiftReward(RewardsPack rewardsPack, string iconId, Action callback)
        {
            var ui = UiManager.GetOrCreateUi<PuzzleGiftRewardUI>(GameSession);
            // The camera is updated before Initialize and ShowWindow, in the same order as
            // ShowChestReward.
            ui.UpdateCamera();
            ui.Initialize(rewardsPack.AsList(), iconId, callback);
            ui.ShowWindow();
        }
        
        public void ShowChestReward(RewardsPack rewardsPack, Action callback)
        {
            var ui = UiManager.GetOrCreateUi<PuzzleChestRewardUI>(GameSession);
            ui.UpdateCamera();
            ui.Initialize(rewardsPack.AsList(), callback);
            ui.ShowWindow();
        }
        
        public void ShowSimplePointsReward(Action callback)
        {
            var ui = UiManager.GetOrCreateUi<ConvertRewardUI>(GameSession);
            // Two coin rewards of 1 each with premium false, so ConvertRewardUI keeps only its
            // Simple visual.
            ui.Initialize(new List<Reward>
            {
                new Reward(RewardType.Item, "coin", 1),
                new Reward(RewardType.Item, "coin", 1)
            }, callback, false);
            
            ui.ShowWindow();
            ui.UpdateDepthPosition();
        }

        public void ShowPremiumPointsReward(Action callback)
        {
            var ui = UiManager.GetOrCreateUi<ConvertRewardUI>(GameSession);
            // Six coin rewards with premium true, so ConvertRewardUI keeps only its Premium
            // visual.
            ui.Initialize(new List<Reward>
            {
                new Reward(RewardType.Item, "coin", 1),
                new Reward(RewardType.Item, "coin", 1),
                new Reward(RewardType.Item, "coin", 1),
                new Reward(RewardType.Item, "coin", 1),
                new Reward(RewardType.Item, "coin", 1),
                new Reward(RewardType.Item, "coin", 1),
            }, callback, true);
            
            ui.ShowWindow();
            ui.UpdateDepthPosition();
        }

        public void CompleteCurrentReward()
        {
            // Moves on to the next configured reward, which is the index GetActiveRewards reads.
            PuzzleData.Rewards++;
        }

        public PointsTrigger.RewardTrigger GetRewardTrigger(int postWinCurrentLevelIndex)
        {
            foreach (var trigger in PointsTriggers)
            {
                if (trigger.IsTriggered(postWinCurrentLevelIndex))
                {
                    return trigger;
                }
            }

            return null;
        }

        public void OnChainAggregate(EventChainAggregator.EventChainAggregateState state,
            SelfOrderableEventChain.Chain.UnsortedChain chain)
        {
            switch (state)
            {
                case EventChainAggregator.EventChainAggregateState.Match3Win:
                {
                    // Looks up with the progress's currentLevelIndex minus one, whereas OnLevelWin
                    // uses the level structure's index unchanged.
                    var trigger = GetRewardTrigger(GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex - 1);
                    if (trigger != null)
                    {
                        // The points window is queued first, then the ready popup if the points
                        // already cover the current price.
                        chain.Add(new SelfOrderableEventChain.Entries.Puzzles.PuzzlePointsReward(this, trigger.RewardId == "Premium"));
                        if (CanShowReadyToComplete())
                        {
                            chain.Add(new SelfOrderableEventChain.Entries.Puzzles.CNY.PuzzleCNYTownPopup(this));
                        }
                    }

                    break;
                }
                case EventChainAggregator.EventChainAggregateState.Town:
                {
                    // Queues the tutorial only while it is unfinished and the initial game
                    // tutorial is no longer needed.
                    if (!TutorialComplete && !GameSession.PlayerProgress.NeedInitialTutorial())
                        chain.Add(new SelfOrderableEventChain.Entries.Puzzles.CNY.PuzzleCNYTownTutorial(this));

                    break;
                }
                case EventChainAggregator.EventChainAggregateState.Welcome:
                {
                    if (CanShowReadyToComplete())
                    {
                        chain.Add(new SelfOrderableEventChain.Entries.Puzzles.CNY.PuzzleCNYTownPopup(this));
                    }
                    break;
                }
            }
        }

        public bool CanShowReadyToComplete()
        {
            // Ready means the tutorial is done and Points is at least PriceMultiplier *
            // PartsToCompleteCurrent. With a multiplier of 5 and 3 parts, 15 points are needed, so
            // 14 gives false.
            return PuzzleData.TutorialCompleted &&
                   !(PuzzleData.Points < PuzzleConfig.PriceMultiplier * PuzzleData.PartsToCompleteCurrent);
        }
        
        protected override OfferEventSender GetEventSender()
        {
            return _sender;
        }
        #endregion

        public ModuleInjection GetInjection(UiBase target)
        {
            // Only SelectLevelUI gets an injection. UIModuleInjector matches its root id against
            // UIModuleRoot.ID, and the null returned for other screens makes Inject do nothing.
            if (target is SelectLevelUI)
            {
                return new ModuleInjection(
                    $"event_puzzles_chinese_new_year/Injections/Injection_cny_select_level",
                    "levels_overlay",
                    "cny_levels_overlay");
            }

            return null;
        }
        
        /// <summary>
        /// The path is built from TemplateID, so each template loads the loading screen prefab from
        /// its own folder.
        /// </summary>
        public UIPath GetLoadingUIPath() => UIPath.FromPath<ScreenUIBase>(@"Puzzle/"+ TemplateID +"/Prefabs/UI/PREF_UI_LoadingUI");
    }
}
