/*
 * Tracks a once-a-day bonus level offer and its rewards, stored inside player progress. After
 * loading, SetGameSession must run before any other member, because it supplies the session, reads
 * the settings and converts stored times to local time. IsActive decides by calendar day whether
 * the offer is open. When it is, TryInit picks the day's starting booster rewards, zeroes leftover
 * free boosters and chooses the level. OnBalloonClicked either plays the take-reward animation or
 * opens level selection, and OnStartLevel, OnWin and OnLose record the attempt, apply win rewards
 * and advance a small tutorial state. Premium players get three starting boosters plus rubies and
 * may retry until they win; others get one booster and one start per day.
 */
using System;
using System.Collections.Generic;
using Analytics.Events;
using Analytics.Models;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Events.UIEvents.Town;
using Helpers.Log;
using Match3;
using Newtonsoft.Json;
using SelfOrderableEventChain.Resumers;
using UI;
using UI.Common.RewardModule;
using UI.Components.Module;
using UI.WorldScreen;
using UI.Widgets.AirBalloon;
using UnityEngine;
using Utils;

namespace AirBalloon
{
    /// <summary>
    /// Serialized with player progress; the NonSerialized members are rebuilt in SetGameSession
    /// after loading.
    /// </summary>
    [Serializable]
    public class AirBalloonState
    {
        /// <summary>
        /// Tutorial stages; FromGameToFinishTutorial moves Game to Final, and other moves come from
        /// callers through SetTutorialState or CompleteTutorial.
        /// </summary>
        public enum TutorialState
        {
            Init,
            Game,
            Final,
            Completed
        }

    #region Constants

        /// <summary>
        /// SelectLevel compares level difficulty with plain numbers in this range: 0 for the first
        /// pick, 1 to 2 for the second pick or after a losing streak, 3 otherwise.
        /// </summary>
        public enum LevelDifficulty
        {
            UltraEasy = 0,
            Easy      = 1,
            Normal    = 2,
            Hard      = 3
        }

        /// <summary>
        /// The settings below are read from game data in SetGameSession and stay zero until it
        /// runs.
        /// </summary>
        [NonSerialized]
        private int MinLevel;

        [NonSerialized]
        private int Reward_Ruby;

        [NonSerialized]
        private int Reward_UnlimLivesSeconds;

        [NonSerialized]
        private int LosesInRowToDecrementDifficulty;

        #endregion

    #region SERIALIZE ONLY MEMBERS

        /// <summary>
        /// Level indices already handed out, so SelectLevel does not repeat a level until the pool
        /// runs out; cleared on every pick while BonusLevelEverPlayed is false.
        /// </summary>
        [SerializeField]
        private List<int> usedLevels;

        public bool BonusLevelEverPlayed;

    #endregion


    #region NOT SERIALIZE PROPERTIES, CONSTANTS
        [NonSerialized]
        private GameSession gameSession;

        #endregion

        /// <summary>
        /// Gates the non-premium offer to one start per calendar day; DateTime.MinValue means never
        /// played.
        /// </summary>
        [SerializeField]
        private DateTime LastPlayTime;

        /// <summary>
        /// Gates the premium offer: a premium player can retry the same day until a win is stored
        /// here.
        /// </summary>
        [SerializeField]
        private DateTime LastWinTime;

        [SerializeField]
        private bool InitialRewardTaken;

        /// <summary>
        /// Calendar date of the last Init; a different date makes TryInit choose new rewards and a
        /// new level.
        /// </summary>
        [SerializeField]
        private DateTime LastInitTime;

        /// <summary>
        /// Stamped on each Init while premium, which keeps IsPremium true for the rest of that
        /// calendar day.
        /// </summary>
        [SerializeField]
        private DateTime LastPremiumInitTime;

        /// <summary>
        /// Rewards granted by the last win, waiting for the town window; OpenWindow clears it.
        /// </summary>
        [NonSerialized]
        public List<Reward> RewardsToShow;

        /// <summary>
        /// Shuffled booster ids still to be handed to non-premium players, one per Init, refilled
        /// when empty.
        /// </summary>
        [SerializeField]
        private List<string> InitialRewardsQueue;

        /// <summary>
        /// Ids of the current starting rewards; SelectedInitialRewards is rebuilt from them because
        /// Reward objects are not serialized.
        /// </summary>
        [SerializeField]
        private List<string> SelectedInitialRewardsIds;

        [NonSerialized]
        private List<Reward> SelectedInitialRewards;

        [SerializeField]
        private int selectedLevel;

        /// <summary>
        /// Incremented when a level starts and reset to zero on a win, so it counts starts since
        /// the last win.
        /// </summary>
        [SerializeField]
        private int losesInRow;

        [SerializeField]
        private TutorialState tutorialState;

        /// <summary>
        /// Passes false so this check cannot trigger TryInit and its save as a side effect.
        /// </summary>
        public bool IsInitTutorial()
        {
            if(!this.IsActive(false))
                return false;
            return this.tutorialState == TutorialState.Init;
        }

        public bool IsFinalTutorial()
        {
            return this.tutorialState == TutorialState.Final;
        }

        public bool IsFinalTutorialFromTown()
        {
            // Evaluates as (not premium and in Game) or in Final, because && binds tighter than
            // ||.
            return !this.IsPremium() && this.tutorialState == TutorialState.Game || this.IsFinalTutorial();
        }

        public void CompleteTutorial()
        {
            this.tutorialState = TutorialState.Completed;
            this.gameSession.PlayerProgress.SavePlayerProgress();
        }

        public void SetTutorialState(TutorialState state)
        {
            LogHelper.LogFormat(LogLevel.Editor, Color.blue, "Set AirBalloon state {0}", state);
            this.tutorialState = state;
            this.gameSession.PlayerProgress.SavePlayerProgress();
        }

        /// <summary>
        /// Stored times are converted with TimeMachine.ConvertTimeToLocal so every calendar-date
        /// comparison below runs in local time.
        /// </summary>
        public void SetGameSession(GameSession gameSession)
        {
            this.gameSession = gameSession;

            this.LastInitTime = TimeMachine.ConvertTimeToLocal(this.LastInitTime);
            this.LastPlayTime = TimeMachine.ConvertTimeToLocal(this.LastPlayTime);
            this.LastPremiumInitTime = TimeMachine.ConvertTimeToLocal(this.LastPremiumInitTime);
            this.LastWinTime = TimeMachine.ConvertTimeToLocal(this.LastWinTime);

            MinLevel = CommonUtils.GetInt(this.gameSession.GameData.GetAirBalloonSetting(AirBalloonSettingId.MinLvl));
            Reward_Ruby = CommonUtils.GetInt(this.gameSession.GameData.GetAirBalloonSetting(AirBalloonSettingId.Reward_Ruby));
            Reward_UnlimLivesSeconds =
                CommonUtils.GetInt(this.gameSession.GameData.GetAirBalloonSetting(AirBalloonSettingId.Reward_UnlimLivesSeconds));
            LosesInRowToDecrementDifficulty = CommonUtils.GetInt(this.gameSession.GameData.GetAirBalloonSetting(AirBalloonSettingId.LosesInRowToDecrementDifficulty));

            // Guarantees a list for SelectLevel and TryInit, which read it without null checks.
            if(usedLevels == null)
            {
                usedLevels = new List<int>();
            }

            ParseSelectedInitialRewards();
        }

        /// <summary>
        /// Turns each stored id into an item reward of amount 1; with no stored ids the previous
        /// list is left unchanged.
        /// </summary>
        private void ParseSelectedInitialRewards()
        {
            if(SelectedInitialRewardsIds != null)
            {
                SelectedInitialRewards = new List<Reward>();
                foreach(string s in SelectedInitialRewardsIds)
                {
                    SelectedInitialRewards.Add(new Reward(RewardType.Item, s, 1));
                }
            }
        }

        /// <summary>
        /// Compares calendar dates, not elapsed time: a play at 23:50 makes this true again at
        /// 00:10 the next day. A LastPlayTime of DateTime.MinValue gives a span of thousands of
        /// years, so a first visit always passes.
        /// </summary>
        public bool IsEnoughTimePassedFromPrevPlay()
        {
            var today = TimeMachine.Now();
            var todayDate = today.Date;
            var datePlay = LastPlayTime.Date;
            var lastPlayTimeSpan = todayDate - datePlay;

            return lastPlayTimeSpan.TotalDays >= 1.0;
        }

        /// <summary>
        /// Same calendar-date rule applied to the last win.
        /// </summary>
        public bool IsEnoughTimePassedFromPrevWin()
        {
            var today = TimeMachine.Now();
            var todayDate = today.Date;
            var dateWin = LastWinTime.Date;
            var lastWinTimeSpan = todayDate - dateWin;

            return lastWinTimeSpan.TotalDays >= 1.0;
        }

        /// <summary>
        /// Seconds left until the day after TimeMachine.Today(); if Today is the current midnight,
        /// at 22:30 this returns 5400.
        /// </summary>
        public int GetTimerInSeconds()
        {
            return (int) (TimeMachine.Today().AddDays(1.0) - TimeMachine.Now()).TotalSeconds;
        }

        /// <summary>
        /// Non-premium players need a saga level index of at least MinLevel and no start today;
        /// premium players skip the level check and need no win today. When open and tryInit is
        /// true, TryInit may reinitialize, so this call can save progress and touch the world
        /// screen.
        /// </summary>
        public bool IsActive(bool tryInit = true)
        {
            bool active = false;
            bool isPremium = this.IsPremium();
            if(isPremium || gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex >= this.MinLevel)
            {
                if(isPremium)
                {
                    active = this.IsEnoughTimePassedFromPrevWin();
                }
                else
                {
                    active = this.IsEnoughTimePassedFromPrevPlay();
                }
            }

            if(active)
            {
                if (tryInit)
                {
                    this.TryInit();
                }
            }

            return active;
        }

        public bool ShouldOpenRewardsWindowOnTownEnter()
        {
            return RewardsToShow != null && RewardsToShow.Count > 0;
        }

        /// <summary>
        /// Shows the stored win rewards in the premium or normal view and resumes the event chain
        /// with an AirBalloonResumer when the window closes. RewardsToShow is cleared inside the
        /// camera callback, after it has been handed to Initialize.
        /// </summary>
        public void OpenWindow()
        {
            RewardUI rewardUI = UiManager.GetOrCreateUi<RewardUI>(gameSession);
            rewardUI.PrewarmCamera(() =>
            {
                rewardUI.Initialize(
                        new ModuleInjection(
                                this.gameSession.PlayerProgress.AirBalloonState.IsPremium()
                                        ? "Assets/Prefabs/UI/AirBalloon/AirBalloonViewPremium.prefab"
                                        : "Assets/Prefabs/UI/AirBalloon/AirBalloonViewNormal.prefab",
                                "icon", "icon", int.MaxValue),
                        RewardsToShow,
                        () => { gameSession.EventChainManager.ResumeChain(new AirBalloonResumer()); }).ShowWindow();
                RewardsToShow = null;
            });
        }

        /// <summary>
        /// An active subscription counts, and so does any premium Init earlier on the same calendar
        /// day, so premium treatment lasts until midnight even after the subscription ends.
        /// </summary>
        public bool IsPremium()
        {
            if(this.gameSession.PlayerProgress.PremiumState.IsActive)
            {
                return true;
            }

            var today = TimeMachine.Now();
            var todayDate = today.Date;
            var dateWin = this.LastPremiumInitTime.Date;
            var lastWinTimeSpan = todayDate - dateWin;

            return lastWinTimeSpan.TotalDays < 1.0;
        }

        public bool InfinityLives()
        {
            return this.IsPremium();
        }

        public int GetSelectedLevel()
        {
            return this.selectedLevel;
        }

        /// <summary>
        /// Rewards are built and applied first, then kept in RewardsToShow for the town window.
        /// Setting LastWinTime closes the premium offer for today, and resetting losesInRow returns
        /// SelectLevel to its hardest tier.
        /// </summary>
        public void OnWin()
        {
            this.RewardsToShow = this.GetRewardsOnWin();
            RewardHelper.ApplyRewards(this.gameSession.PlayerProgress, this.gameSession, this.RewardsToShow, 0, "airballoon_level");

            this.LastWinTime = TimeMachine.Now();
            this.losesInRow = 0;

            this.FromGameToFinishTutorial();

            this.gameSession.PlayerProgress.SavePlayerProgress();
        }

        /// <summary>
        /// Premium players may retry after a loss, so their tutorial stays in Game; other players
        /// move on to Final.
        /// </summary>
        public void OnLose()
        {
            if(!this.IsPremium())
            {
                this.FromGameToFinishTutorial();
            }
        }

        public void FromGameToFinishTutorial()
        {
            if(this.tutorialState != TutorialState.Game)
                return;
            this.SetTutorialState(TutorialState.Final);
        }

        /// <summary>
        /// losesInRow grows on every start; a later OnWin resets it, while a loss leaves it
        /// counted. LastPlayTime closes the non-premium offer for today.
        /// </summary>
        public void OnStartLevel()

        {
            this.LastPlayTime = TimeMachine.Now();
            this.losesInRow++;
            this.gameSession.PlayerProgress.SavePlayerProgress();
        }

        public bool CanTakeInitialReward()
        {
            // IsActive runs with tryInit true here, so on a new day Init clears InitialRewardTaken
            // before the flag is read.
            return this.IsActive() && !InitialRewardTaken;
        }

        /// <summary>
        /// When the starting reward can be taken and the world screen is visible, plays the
        /// widget's take animation and reports ICON_CLICK; otherwise opens level selection with a
        /// new AirBalloon match-3 context.
        /// </summary>
        public void OnBalloonClicked()
        {
            if(CanTakeInitialReward())
            {
                var worldScreenUI = WorldScreenUI.InitializeAndShow(gameSession);
                if(worldScreenUI.IsVisible())
                {
                    worldScreenUI.AirBalloonWidget.AnimateTakeReward();
                    SendAnalyticsEvent("ICON_CLICK");
                }
            } else
            {
                var match3Context = gameSession.Match3ContextKeeper.CreateContext(Match3ContextType.AirBalloon);
                UIEventManager.OnEvent(new OpenSelectLevelEvent(true, match3Context));
            }
        }

        /// <summary>
        /// Premium players also get the ruby count from GetInitialRubyRewardCount; the source
        /// string passed to RewardHelper distinguishes premium from regular grants.
        /// </summary>
        public void TakeInitialReward()
        {
            string rewardSource = this.IsPremium() ? "airballoon_premium" : "airballoon_regular";

            InitialRewardTaken = true;
            Debug.Log("AirBalloonReward Initial Reward: " + string.Join(", ", this.SelectedInitialRewards.Select(a => a.Serialize())));
            RewardHelper.ApplyRewards(this.gameSession.PlayerProgress, this.gameSession, SelectedInitialRewards, 0, rewardSource);

            if(this.IsPremium())
            {
                Reward r = new Reward(RewardType.Item, Constants.Items.Ruby, GetInitialRubyRewardCount());
                RewardHelper.ApplyReward(gameSession.PlayerProgress, gameSession.GetState(), r, 0, rewardSource);
            }

            this.gameSession.PlayerProgress.SavePlayerProgress();
        }

        public int GetInitialRubyRewardCount()
        {
            return CommonUtils.GetInt(this.gameSession.GameData.GetAirBalloonSetting(AirBalloonSettingId.Reward_InitialPremiumRuby));
        }

        public List<Reward> GetSelectedInitialRewards()
        {
            return this.SelectedInitialRewards;
        }

        /// <summary>
        /// A new calendar day since LastInitTime forces a reinit. A premium player holding fewer
        /// than three selected rewards also gets one, but keeps current boosters; if their single
        /// used level was never played it is forgotten, so SelectLevel gives them the easy first
        /// pick again.
        /// </summary>
        public void TryInit()
        {
            var today = TimeMachine.Now();
            var todayDate = today.Date;
            var lastInitTime = this.LastInitTime.Date;
            var todayRewardTimeSpan = todayDate - lastInitTime;

            bool needReinit = todayRewardTimeSpan.TotalDays >= 1.0;

            bool removeFreeBoosters = true;

            if(IsPremium())
            {
                if(SelectedInitialRewardsIds == null || SelectedInitialRewardsIds.Count < 3)
                {
                    // we became premium
                    needReinit = true;
                    removeFreeBoosters = false;

                    if(usedLevels.Count == 1 && this.LastPlayTime == DateTime.MinValue)
                    {
                        usedLevels.Clear();
                    }
                }
            }

            if(needReinit)
            {
                this.Init(removeFreeBoosters);

                // The world screen widget is refreshed only while no match-3 board exists.
                if(!M3Core.HaveInstance)
                {
                    // fill icon in world screen
                    var worldScreenUI = WorldScreenUI.InitializeAndShow(gameSession);
                    worldScreenUI.AirBalloonWidget.Reinitialize();
                }
            }
        }

        /// <summary>
        /// LastPremiumInitTime is stamped before SelectInitialRewards, so the IsPremium checks
        /// inside it and in GetAvailableTricks treat this day as premium. Rewards are chosen,
        /// leftover free boosters zeroed, the level chosen, and progress saved, in that order.
        /// </summary>
        private void Init(bool removeFreeBoosters)
        {
            this.LastInitTime = TimeMachine.Now();
            if(this.IsPremium())
            {
                this.LastPremiumInitTime = TimeMachine.Now();
            }

            SelectInitialRewards();

            if(removeFreeBoosters)
            {
                RemoveFreeBoosters();
            }

            SelectLevel();

            gameSession.PlayerProgress.SavePlayerProgress();
        }

        private void SelectLevel()
        {
            // Until a bonus level has been played, history is wiped so every pick takes the first,
            // easiest tier.
            if(!this.BonusLevelEverPlayed)
            {
                this.usedLevels.Clear();
            }

            // get all levels
            List<AirBalloonLevelTemplate> levelsPool = this.gameSession.GameData.GetAirBalloonLevels().ToList();

            int currentSagaLevelIndex = this.gameSession.Match3LevelsProvider.GetLevel(this.gameSession.PlayerProgress.Match3ProgressState).GetLevelInd();

            // Drops levels already used and the player's current saga level.
            levelsPool = levelsPool.Where(a => !this.usedLevels.Contains(a.LevelInd) && currentSagaLevelIndex != a.LevelInd).ToList();

            if(levelsPool.Count == 0)
            {
                // all levels have been used - shuffle them
                levelsPool = this.gameSession.GameData.GetAirBalloonLevels().Where(a => currentSagaLevelIndex != a.LevelInd).ToList();
                // History restarts, but the current saga level stays excluded from the refilled
                // pool.
                this.usedLevels.Clear();
            }

            RandomUtils.Shuffle(levelsPool, new DotNetRandom(0u));

            // Levels more than 15 indices away from the saga level are tried first;
            // GetLevelWithDifficulty falls back to the whole pool.
            List<AirBalloonLevelTemplate> levelsOutOf15 = levelsPool.Where(a => Mathf.Abs(currentSagaLevelIndex - a.LevelInd) > 15).ToList();

            AirBalloonLevelTemplate level;
            // The tier depends on history before this pick: no used levels gives difficulty 0; one
            // used level, or losesInRow above LosesInRowToDecrementDifficulty (for example 4
            // against a setting of 3), gives 1 to 2; anything else gives 3.
            if(this.usedLevels.Count == 0)
            {
                // easy level
                level = GetLevelWithDifficulty(levelsPool, levelsOutOf15, 0, 0);
            } else if(this.usedLevels.Count == 1 || this.losesInRow > this.LosesInRowToDecrementDifficulty)
            {
                level = GetLevelWithDifficulty(levelsPool, levelsOutOf15, 1, 2);
            } else
            {
                level = GetLevelWithDifficulty(levelsPool, levelsOutOf15, 3, 3);
            }

            // When no level has the tier's difficulty, takes the first shuffled level of any
            // difficulty, still preferring distant ones.
            if (level == null)
            {
                level = GetLevelWithDifficulty(levelsPool, levelsOutOf15, int.MinValue, int.MaxValue);
            }

            this.usedLevels.Add(level.LevelInd);
            this.selectedLevel = level.LevelInd;
        }

        /// <summary>
        /// Distant levels first, then the full pool; null only when neither has a match.
        /// </summary>
        private AirBalloonLevelTemplate GetLevelWithDifficulty(List<AirBalloonLevelTemplate> allLevels, List<AirBalloonLevelTemplate> levelsOutOf15, int minDifficulty,
                                                               int maxDifficulty)
        {
            var level = GetLevelWithDifficulty(levelsOutOf15, minDifficulty, maxDifficulty);
            if(level == null)
            {
                level = GetLevelWithDifficulty(allLevels, minDifficulty, maxDifficulty);
            }

            return level;
        }

        private AirBalloonLevelTemplate GetLevelWithDifficulty(List<AirBalloonLevelTemplate> levels, int minDifficulty, int maxDifficuty)
        {
            // Returns the first match in list order, so the earlier shuffle decides which level of
            // a tier is picked.
            return levels.FirstOrDefault(a => a.Difficulty >= minDifficulty && a.Difficulty <= maxDifficuty);
        }

        private void SelectInitialRewards()
        {
            if(this.IsPremium())
            {
                SelectPremiumInitialRewards();
            } else
            {
                SelectNormalInitialRewards();
            }

            this.ParseSelectedInitialRewards();

            // Reset here so each new day's starting rewards can be taken once.
            this.InitialRewardTaken = false;
            this.gameSession.PlayerProgress.SavePlayerProgress();
        }

        /// <summary>
        /// Hands out one id per call. When the queue is empty it is refilled with the available
        /// boosters, shuffled, and the last selected ids moved to the end: a shuffle of hammer,
        /// rainbow, bomb after hammer was last given becomes rainbow, bomb, hammer.
        /// GetAvailableTricks never returns an empty list, so index 0 exists.
        /// </summary>
        private void SelectNormalInitialRewards()
        {
            if(InitialRewardsQueue == null || InitialRewardsQueue.Count == 0)
            {
                InitialRewardsQueue = GetAvailableTricks(true);
                RandomUtils.Shuffle(InitialRewardsQueue, new DotNetRandom(0u));

                if(SelectedInitialRewardsIds != null)
                {
                    foreach(string s in SelectedInitialRewardsIds)
                    {
                        if(InitialRewardsQueue.Contains(s))
                        {
                            InitialRewardsQueue.Remove(s);
                            InitialRewardsQueue.Add(s);
                        }
                    }
                }
            }

            SelectedInitialRewardsIds = new List<string>() {InitialRewardsQueue[0]};
            InitialRewardsQueue.RemoveAt(0);
        }

        /// <summary>
        /// For premium players GetAvailableTricks returns at least three distinct ids, so
        /// GetRange(0, 3) takes three different boosters.
        /// </summary>
        private void SelectPremiumInitialRewards()
        {
            var rewardsIds = GetAvailableTricks(true);
            RandomUtils.Shuffle(rewardsIds, new DotNetRandom(0u));

            this.SelectedInitialRewardsIds = rewardsIds.GetRange(0, 3);
        }

        /// <summary>
        /// isInitial is true for starting rewards and false for the win reward.
        /// </summary>
        private List<string> GetAvailableTricks(bool isInitial)
        {
            List<string> rez = new List<string>();

            // Hammer
            if(this.gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex >= 8)
            {
                rez.Add(ItemType.transient_trickHummer.ToString());
            }

            // Bomb and Cross
            if(StartBoostersInfo.IsBoosterUnlocked(gameSession, StartBoosterType.BombAndCross))
            {
                rez.Add(ItemType.transient_bombAndCross.ToString());
            }

            // Rainbow
            if(StartBoostersInfo.IsBoosterUnlocked(gameSession, StartBoosterType.Rainbow))
            {
                rez.Add(ItemType.transient_rainbow.ToString());
            }

            // Rainbow and Blast
            if(StartBoostersInfo.IsBoosterUnlocked(gameSession, StartBoosterType.RainbowAndBlast))
            {
                rez.Add(ItemType.transient_rainbowAndBlast.ToString());
            }

            // Pads premium lists to three with random boosters not yet present. allIds loses each
            // id already in rez, so rez.Count plus allIds.Count is at least three and the loop
            // always ends: with only the hammer unlocked, two of the other three are added.
            if(this.IsPremium())
            {
                List<string> allIds = new List<string>()
                                      {
                                              ItemType.transient_bombAndCross.ToString(),
                                              ItemType.transient_rainbow.ToString(),
                                              ItemType.transient_rainbowAndBlast.ToString()
                                      };
                allIds = allIds.Where(a => !rez.Contains(a)).ToList();
                RandomUtils.Shuffle(allIds, new DotNetRandom(0u));
                while(rez.Count < 3)
                {
                    rez.Add(allIds[0]);
                    allIds.RemoveAt(0);
                }
            }

            // Reached only by a non-premium player below index 8 with no booster unlocked.
            if(rez.Count == 0)
            {
                // default
                rez.Add(ItemType.transient_trickHummer.ToString());
            }

            // Until the tutorial is Completed, non-premium starting rewards are the hammer alone.
            if(!this.IsPremium() && isInitial && this.tutorialState != TutorialState.Completed)
            {
                rez = new List<string>() {ItemType.transient_trickHummer.ToString()};
            }

            return rez;
        }

        /// <summary>
        /// Zeroes all four boosters on a new day, so unused starting rewards do not carry over.
        /// </summary>
        private void RemoveFreeBoosters()
        {
            this.RemoveFreeBooster(ItemType.transient_trickHummer.ToString());
            this.RemoveFreeBooster(ItemType.transient_bombAndCross.ToString());
            this.RemoveFreeBooster(ItemType.transient_rainbow.ToString());
            this.RemoveFreeBooster(ItemType.transient_rainbowAndBlast.ToString());
        }

        private void RemoveFreeBooster(string itemId)
        {
            this.gameSession.PlayerProgress.Items.SetAmount(itemId, 0, 0, "airballoon_reset");
        }


        /// <summary>
        /// Rubies and unlimited-lives seconds come from settings and are skipped when not positive.
        /// The booster reward takes the second underscore-separated part of a random available id,
        /// so "transient_rainbowAndBlast" becomes item "rainbowAndBlast". The OFFER_FINISHED event
        /// is sent whenever this runs.
        /// </summary>
        private List<Reward> GetRewardsOnWin()
        {
            SendAnalyticsEvent("OFFER_FINISHED");

            var rez = new List<Reward>();
            Reward r;
            if(this.Reward_Ruby > 0)
            {
                r = new Reward(RewardType.Item, Constants.Items.Ruby, this.Reward_Ruby);
                rez.Add(r);
            }

            if(this.Reward_UnlimLivesSeconds > 0)
            {
                r = new Reward(RewardType.InfiniteLives, "", this.Reward_UnlimLivesSeconds);
                rez.Add(r);
            }

            var tricks = GetAvailableTricks(false);

            r = new Reward(RewardType.Item, CommonUtils.Split(tricks.UnityRandomElement(), "_")[1], 1);
            rez.Add(r);

            return rez;
        }

        public void SendAnalyticsEvent(string action, string custom = "")
        {
            // The level sent is currentLevelIndex + 1.
            var analytics = new OfferEvent(new OfferAnalyticsModel(IsPremium()? "BALLOON_PREMIUM" : "BALLOON_USUAL", 0), action, this.gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1, custom);
            this.gameSession.BGSEventDispatcher.DispatchEvent(analytics);
        }

        /// <summary>
        /// Clearing LastWinTime reopens the premium offer at once; the non-premium check reads
        /// LastPlayTime and is unaffected.
        /// </summary>
        public void SetAsAvailable()
        {
            this.LastWinTime = DateTime.MinValue;
            this.gameSession.PlayerProgress.SavePlayerProgress();
        }

        /// <summary>
        /// Returns the offer to first-run state, including the Init tutorial stage and empty level
        /// and reward history.
        /// </summary>
        public void DBG_Reset()
        {
            this.SetAsAvailable();
            this.LastPlayTime = DateTime.MinValue;
            this.LastInitTime = DateTime.MinValue;
            this.usedLevels = new List<int>();
            this.InitialRewardsQueue = new List<string>();
            this.InitialRewardTaken = false;
            this.SelectedInitialRewards = null;
            this.SelectedInitialRewardsIds = null;
            this.tutorialState = TutorialState.Init;
            this.gameSession.PlayerProgress.SavePlayerProgress();
        }

        /// <summary>
        /// When the premium promo ends, the offer is reopened and reinitialized through the state
        /// held in player progress.
        /// </summary>
        public void OnUIEvent(UIEventBase eve)
        {
            if(!(eve is SubscriptionChangedEvent subEvent))
                return;
            switch(subEvent.Change)
            {
                case SubscriptionChangedEvent.ChangeType.PremiumPromoEnded:
                    this.gameSession.PlayerProgress.AirBalloonState.SetAsAvailable();
                    this.gameSession.PlayerProgress.AirBalloonState.TryInit();
                    break;
            }
        }
    }
}
