/*
 * Puzzle event logic. Saga wins add points according to the house level, and completed puzzles
 * unlock reward packs in order. The model queues event-chain entries for point rewards, the
 * ready-to-complete popup and the town tutorial, and provides the widget, the select-level overlay
 * and the loading screen path. State is held in PuzzleStateData; the reward packs and pricing come
 * from PuzzleConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Managers.Manifest;
using Weldavo.Core.Helpers;
using GameEvents.Puzzle.Logic;
using LoadableContent.Core;
using LoadableContent.Core.Manifest.Entries;
using Match3;
using UI;
using UI.Common.RewardModule;
using UI.Components.Module;
using UnityEngine;
using Utils;


namespace LoadableContent.Puzzle.Logic
{
    public class RewardTrigger
    {
        public Trigger Trigger;
        public int Value;
        public int Count; 
        public string RewardId;

        public RewardTrigger(Trigger trigger, int value, int count, string rewardId)
        {
            Trigger = trigger;
            Count = count;
            Value = value;
            RewardId = rewardId;
        }

        /// <summary>
        /// The index is read within a group of ten levels. Example: index 23 gives 23 % 10 = 3.
        /// Because C# keeps the sign on %, a negative index never matches a positive Value.
        /// </summary>
        public bool IsTriggered(int currentLevelIndex)
        {
            switch (Trigger)
            {
                case Trigger.EveryWin:
                    return true;

                case Trigger.CompleteHouse:
                    // True on indexes 0, 10, 20 and so on.
                    return currentLevelIndex % 10 == 0;
                
                case Trigger.LocalHouseLevelEquals:
                    return currentLevelIndex % 10 == Value;

                default:
                    // Enum values without a case here throw.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
    
    public class PuzzleModel : LCModel
    {
        public const int PUZZLES_COUNT = 10;
        
        /// <summary>
        /// Scanned in list order by GetRewardTrigger. Example: index 23 gives 2 points and
        /// "Simple", index 28 gives 6 points and "Premium", and index 25 matches neither.
        /// </summary>
        public List<RewardTrigger> PointsTriggers = new List<RewardTrigger>
        {
            new RewardTrigger(Trigger.LocalHouseLevelEquals, 3, 2, "Simple"),
            new RewardTrigger(Trigger.LocalHouseLevelEquals, 8, 6, "Premium")
        };
        
        public PuzzleModel(GameSession session, LCData data, IManifestEntry entry) 
            : base(session, data, entry)
        {
            Sender = new PuzzleEventSender(GameSession, data);
        }
        
        public GameEvents.Puzzle.Logic.PuzzleConfig PuzzleConfig => Config as GameEvents.Puzzle.Logic.PuzzleConfig;
        public PuzzleStateData PuzzleData => Data as PuzzleStateData;
        
        public int Points => PuzzleData.Points;

        public List<RewardsPack> Reward => PuzzleConfig.Reward;
        public int Rewards => PuzzleData.Rewards;
        public override bool TutorialComplete => PuzzleData.TutorialCompleted;
        
        /// <summary>
        /// Any start without a finished tutorial resets points and puzzle progress; the method
        /// always returns true.
        /// </summary>
        public override bool Start()
        {
            base.Start();

            if (!TutorialComplete)
            {
                ResetToTutorialState();
            }
            
            return true;
        }

        public void AddPoints(int points)
        {
            PuzzleData.Points += points;
        }
        
        public void SetPoints(int points)
        {
            PuzzleData.Points = points;
        }
        
        public void ResetRewards()
        {
            PuzzleData.Rewards = 0;
        }

        public void CompleteTutorial()
        {
            PuzzleData.CompleteTutorial();
        }

        public RewardsPack GetActiveRewards()
        {
            var completedCount = GetCompletedCount();
            return GetActiveRewards(completedCount);
        }

        public RewardsPack GetActiveRewards(int completedCount)
        {
            // Counts how many thresholds the completed count has reached. With thresholds 3, 7 and
            // 10 and 7 completed, the result is 2. If fewer than 2 rewards are claimed, the pack
            // at index Rewards is returned; otherwise null. PuzzleConfig.Reward needs an entry for
            // every threshold.
            var rewardsReadiesCount = PuzzleData.NumericsOfRewards.Count(i => completedCount >= i);

            if (PuzzleData.Rewards < rewardsReadiesCount)
                return PuzzleConfig.Reward[PuzzleData.Rewards];

            return null;
        }

        public void ResetToTutorialState()
        {
            PuzzleData.Points = PuzzleConfig.InitPointsCount;
            PuzzleData.Reset();
        }

        public float GetProgressState()
        {
            // Uses the fixed count of 10 puzzles: 4 completed gives 0.4.
            return GetCompletedCount() / (float) PUZZLES_COUNT;
        }

        private int GetCompletedCount()
        {
            return PuzzleData.Data.Count(data => data.IsCompleted);
        }

        public override void OnLevelWin(Match3ContextBase context)
        {
            // Only saga wins award points.
            if (context.Type != Match3ContextType.Saga)
            {
                return;
            }

            // Points come from the index the level structure reports; OnChainAggregate instead
            // uses the saved current index minus one.
            var lastLevelIndex = context.LevelStructure.GetLevelInd();
            var rewardTrigger = GetRewardTrigger(lastLevelIndex);
            if (rewardTrigger != null)
            {
                var extraPointsCount = rewardTrigger.Count;
                PuzzleData.Points += extraPointsCount;
                Sender.Send("CURRENCY_GOT", extraPointsCount.ToString());
            }
        }
        
        public void ShowReward(RewardsPack rewardsPack, Action callback)
        {
            var rewardUI = UiManager.GetOrCreateUi<RewardUI>(GameSession);

            rewardUI.PrewarmCamera(() =>
            {
                rewardUI.Initialize(new ChestRewardInjection(ChestType.Initial), rewardsPack.AsList(), () =>
                {
                    // The caller's callback runs before the event chain resumes.
                    callback?.Invoke();
                    GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
                }).ShowWindow();
            });
        }

        public void ShowSimplePointsReward(Action callback = null)
        {
            // These coin counts are separate literals and do not follow the Count values in
            // PointsTriggers.
            ShowPointsReward(2, callback, false);
        }

        public void ShowPremiumPointsReward(Action callback = null)
        {
            ShowPointsReward(6, callback, true);
        }

        private void ShowPointsReward(int coins, Action callback, bool premium)
        {
            var rewards = new List<Reward>();
            // Adds one single-coin Reward per coin, so 6 coins make 6 list entries.
            for (int i = 0; i < coins; i++)
                rewards.Add(new Reward(Welrafen.MCMU.GD.RewardType.Item, "coin", 1));

            var ui = UiManager.GetOrCreateUi<GameEvents.Puzzle.UI.ConvertRewardUI>(GameSession);
            ui.Initialize(rewards, callback, premium);
            ui.ShowWindow();
        }

        public void CompleteCurrentReward()
        {
            // Advances to the next pack that GetActiveRewards can return.
            PuzzleData.Rewards++;
        }

        /// <summary>
        /// Returns the first matching trigger, or null when none match.
        /// </summary>
        public RewardTrigger GetRewardTrigger(int postWinCurrentLevelIndex)
        {
            foreach (var pointsTrigger in PointsTriggers)
            {
                if (pointsTrigger.IsTriggered(postWinCurrentLevelIndex))
                {
                    return pointsTrigger;
                }
            }

            return null;
        }

        public void OnChainAggregate(EventChainAggregator.EventChainAggregateState state, SelfOrderableEventChain.Chain.UnsortedChain chain)
        {
            switch (state)
            {
                case EventChainAggregator.EventChainAggregateState.Match3Win:
                    // Uses the saved current index minus one, so a win on index 23 that moved the
                    // saved index to 24 checks 23.
                    var rewardTrigger = GetRewardTrigger(GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex - 1);
                    
                    if (rewardTrigger != null)
                    {
                        chain.Add(new SelfOrderableEventChain.Entries.Puzzles.PuzzlePointsReward(this, rewardTrigger.RewardId == "Premium"));

                        if (CanShowReadyToComplete())
                        {
                            chain.Add(new SelfOrderableEventChain.Entries.Puzzles.CNY.PuzzleCNYTownPopup(this));
                        }
                    }
                    
                    break;
                case EventChainAggregator.EventChainAggregateState.Town:
                    // The town tutorial is queued only once the initial game tutorial is no longer
                    // needed.
                    if (!TutorialComplete && !GameSession.PlayerProgress.NeedInitialTutorial())
                        chain.Add(new SelfOrderableEventChain.Entries.Puzzles.CNY.PuzzleCNYTownTutorial(this));
                    break;
                
                case EventChainAggregator.EventChainAggregateState.Welcome:
                    if (CanShowReadyToComplete())
                    {
                        chain.Add(new SelfOrderableEventChain.Entries.Puzzles.CNY.PuzzleCNYTownPopup(this));
                    }

                    break;
            }
        }

        /// <summary>
        /// Needs a finished tutorial and enough points for the current puzzle. Example: a
        /// multiplier of 2 and 3 parts need at least 6 points.
        /// </summary>
        public bool CanShowReadyToComplete()
        {
            return 
                PuzzleData.TutorialCompleted &&
                !(PuzzleData.Points < this.PuzzleConfig.PriceMultiplier * PuzzleData.PartsToCompleteCurrent);
        }

        public ModuleInjection GetInjection(UiBase target)
        {
            // Only the level select screen gets the overlay; other screens get null.
            if (target is global::UI.SelectLevelUI.SelectLevelUI)
                return new ModuleInjection(@"event_puzzles_chinese_new_year/Injections/Injection_cny_select_level", "levels_overlay", "cny_levels_overlay", int.MaxValue);

            return null;
        }

        public UIPath GetLoadingUIPath()
        {
            return UIPath.FromPath<ScreenUIBase>($@"Puzzle/{TemplateID}/Prefabs/UI/PREF_UI_LoadingUI");
        }
        
        public override ModuleInjection GetWidget()
        {
            return new LoadableContent.Puzzle.UI.PuzzleWidgetInjection(this, "PuzzleWidgetCNY", "main_widgets");
        }
    }
}
