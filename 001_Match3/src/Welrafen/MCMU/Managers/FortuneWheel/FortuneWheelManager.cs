/*
 * Decides whether the daily fortune wheel can be spun and tracks which reward scenario and day the
 * player is on, reading and changing the FortuneWheelState kept in player progress. GetState
 * combines a level gate with either a free daily spin (LastDayInTicks before today) or an ad
 * placement. Scenarios are looked up by id in game data, with unknown ids resolving to the
 * tutorial one, and the reward comes from the scenario for the current DayInARow.
 * CompleteCurrentDay advances the day or, after day seven or the tutorial, moves the scenario into
 * UsedScenarios and draws a random one starting at day 1, refilling the pool when no unused
 * scenario is left.
 */
using System;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Helpers.Log;
using Managers;
using Managers.Ads;
using UnityEngine;
using UI.Widgets.FortuneWheel;
using Utils;

namespace Welrafen.MCMU.Managers.FortuneWheel
{
    public static class FortuneWheelManager
    {
        /// <summary>
        /// Id of the scenario played first; GetScenario also resolves unknown ids to it, and Reset
        /// restores it.
        /// </summary>
        public const string TutorialId = "Tutorial";

        /// <summary>
        /// Last day of a scenario's run; completing this day moves the player to a new scenario
        /// instead of day 8.
        /// </summary>
        private const int LastWeekDay = 7;

        /// <summary>
        /// Minimum match-3 level index for the wheel, read from the game data settings.
        /// </summary>
        private static int GetMinLvl(GameData gameData) => gameData.GetFortuneWheelSetting(FortuneWheelSettingId.MinLvl).GetInt();



        /// <summary>
        /// True only while the tutorial is unfinished, the player sits exactly on the minimum level
        /// (not above it) and the current scenario is the tutorial one.
        /// </summary>
        public static bool IsTutorialActive(GameSession gameSession)
        {
            var activeScenarioId = gameSession.PlayerProgress.FortuneWheelState.CurrentScenario;

            return !gameSession.PlayerProgress.FortuneWheelState.TutorialCompleteState &&
                   gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex == GetMinLvl(gameSession.GameData) &&
                   activeScenarioId.Equals(TutorialId);
        }

        /// <summary>
        /// The free spin takes precedence: Advertisement is reported only when the daily spin is
        /// used up but a daily bonus ad can be shown. Both states require the minimum level.
        /// </summary>
        public static FortuneWheelStateEnum GetState(GameSession session)
        {
            if (IsNormalState(session))
            {
                return FortuneWheelStateEnum.Active;
            }

            if (IsAdState(session))
            {
                return FortuneWheelStateEnum.Advertisement;
            }

            return FortuneWheelStateEnum.Inactive;
        }

        private static bool IsNormalState(GameSession session)
        {
            return IsAvailableByCurrentLevel(session.PlayerProgress.Match3ProgressState.currentLevelIndex,
                       session.GameData) && IsAvailable(session.PlayerProgress.FortuneWheelState);
        }

        private static bool IsAdState(GameSession session)
        {
            return IsAvailableByCurrentLevel(session.PlayerProgress.Match3ProgressState.currentLevelIndex,
                       session.GameData) && IsAvailableByAd(session);
        }

        /// <summary>
        /// Compares the day the scenario was generated or last advanced with today, in either
        /// direction. Example: generated three days ago gives |-3| = 3 &gt; 1, so false; yesterday
        /// or today passes.
        /// </summary>
        public static bool ValidateCurrentDay(FortuneWheelState state)
        {
            int daysDiff = Mathf.Abs(
                DaysCountDifference(state.ScenarioGenerationDataTick, TimeMachine.Today())
            );

            if (daysDiff > 1)
            {
                LogHelper.Log(LogLevel.Debug, Color.yellow, "Today is not the next day for fortune wheel state.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Outside the tutorial, this moves the current scenario into the used pool and draws a new
        /// one at day 1. It then sets LastDayInTicks to yesterday, so IsAvailable sees a difference
        /// of -1 and the wheel can be spun at once. Returns the scenario id now in effect.
        /// </summary>
        public static string TryReasign(GameData gameData, FortuneWheelState state)
        {
            if (state.CurrentScenario.Equals(TutorialId))
            {
                return state.CurrentScenario;
            }

            LogHelper.Log(LogLevel.Debug, Color.yellow, "New random fortune wheel scenario asigned");

            state.UsedScenarios.Add(state.CurrentScenario);
            var result = AsignRandomScenario(gameData, state);
            // Must come after AsignRandomScenario, which sets LastDayInTicks to today; reversing
            // the order would leave the wheel locked until tomorrow.
            AsignCurrentTicks(state, YesterdayTicks());

            return result;
        }

        public static bool IsAvailableByCurrentLevel(int currentLevel, GameData gameData) =>
            currentLevel >= GetMinLvl(gameData);

        public static bool IsAvailable(FortuneWheelState state) => IsAvailable(state.LastDayInTicks);

        /// <summary>
        /// TimeSpan.Days truncates toward zero, so only a stored time at least one whole day before
        /// Today counts. Ticks from TodayTicks give 0 (not available) and ticks from YesterdayTicks
        /// give -1 (available). The 0 set by Reset is year 1, far in the past, so it is available.
        /// </summary>
        public static bool IsAvailable(long ticks) => DaysCountDifference(ticks, TimeMachine.Today()) < 0;

        public static bool IsAvailableByAd(GameSession gameSession) =>
            gameSession.AdsManager.CanShow(AdsManager.Placement.DailyBonus);

        /// <summary>
        /// Negative when ticks lies before today; counts whole days only, and fractional parts are
        /// dropped.
        /// </summary>
        public static int DaysCountDifference(long ticks, DateTime today) => new DateTime(ticks).Subtract(today).Days;

        public static long TodayTicks() => TimeMachine.Today().Ticks;

        public static long YesterdayTicks() => TimeMachine.Today().AddDays(-1).Ticks;

        public static FortuneWheelScenarioTemplate GetCurrentScenario(GameData gameData, FortuneWheelState state)
        {
            var scenarioId = state.CurrentScenario;
            return GetScenario(gameData, scenarioId);
        }

        /// <summary>
        /// Returns the position of the day's reward in FortuneWheelTemplates, or -1 from
        /// Array.FindIndex when no template has that id.
        /// </summary>
        public static int GetCurrentRewardIndex(GameData gameData, PlayerProgress playerProgress)
        {
            FortuneWheelScenarioTemplate scenario = GetCurrentScenario(gameData, playerProgress.FortuneWheelState);
            int day = playerProgress.FortuneWheelState.DayInARow;


            var rewardId = scenario.GetRewardId(day);
            return Array.FindIndex(gameData.FortuneWheelTemplates,
                template => template.Id.Equals(rewardId)
            );
        }

        public static FortuneWheelScenarioTemplate GetTutorialScenario(GameData gameData)
        {
            return GetScenario(gameData, TutorialId);
        }

        /// <summary>
        /// Linear search by id. An id with no matching template resolves to the tutorial scenario,
        /// so callers get the tutorial rather than null for stale ids.
        /// </summary>
        public static FortuneWheelScenarioTemplate GetScenario(GameData gameData, string id)
        {
            FortuneWheelScenarioTemplate result = null;
            foreach (var template in gameData.FortuneWheelScenariosTemplates)
            {
                if (template.Id.Equals(id))
                {
                    result = template;
                    break;
                }
            }

            if (result == null)
            {
                return GetScenario(gameData, TutorialId);
            }

            return result;
        }

        /// <summary>
        /// Same lookup as GetCurrentRewardIndex, but returns the template itself.
        /// </summary>
        public static FortuneWheelElementTemplate GetCurrentReward(GameData gameData, PlayerProgress playerProgress)
        {
            FortuneWheelScenarioTemplate scenario = GetCurrentScenario(gameData, playerProgress.FortuneWheelState);
            int day = playerProgress.FortuneWheelState.DayInARow;

            var rewardId = scenario.GetRewardId(day);
            return gameData.FortuneWheelTemplates.First(
                template => template.Id.Equals(rewardId)
            );
        }

        /// <summary>
        /// Reads the current id before the pool may be cleared, then draws among non-tutorial
        /// scenarios not in UsedScenarios. When none is left, the pool is emptied and the draw
        /// leaves out the current scenario, so the same one does not repeat back to back.
        /// </summary>
        private static FortuneWheelScenarioTemplate GetRandomScenario(GameData gameData, FortuneWheelState state)
        {
            string currentId = GetCurrentScenario(gameData, state).Id;
            
            var scenarios = 
                gameData.FortuneWheelScenariosTemplates.Where((template, i) => template.Id != TutorialId).ToList();

            var first = scenarios.Where((template, i) => !state.UsedScenarios.Contains(template.Id))
                .UnityRandomElement();

            if (first != null)
            {
                return first;
            }

            ClearScenarioPool(state);
            
            FortuneWheelScenarioTemplate template;
            do
            {
                template = scenarios.Where(t => t.Id != currentId).UnityRandomElement();
            } while (template.Id == currentId);

            return template;
        }

        /// <summary>
        /// Called once a day's spin is finished. Day 7 or the tutorial ends the run: the scenario
        /// goes into UsedScenarios and a new random one starts at day 1. Otherwise the counter
        /// advances, e.g. day 3 becomes day 4 with LastDayInTicks set to today, which locks the
        /// wheel until tomorrow.
        /// </summary>
        public static void CompleteCurrentDay(GameData gameData, FortuneWheelState state)
        {
            bool reachedWeekLimit = state.DayInARow == LastWeekDay;

            FortuneWheelScenarioTemplate currentScenario = GetCurrentScenario(gameData, state);
            bool isTutorial = currentScenario.Id == TutorialId;

            if (reachedWeekLimit || isTutorial)
            {
                SetCurrentScenarioAsUsed(state);
                AsignRandomScenario(gameData, state);
                return;
            }

            ToNextDay(gameData, state);
        }

        private static void ToNextDay(GameData gameData, FortuneWheelState state)
        {
            int day = state.DayInARow;

            if (day == LastWeekDay)
            {
                SetCurrentScenarioAsUsed(state);
                AsignRandomScenario(gameData, state);
                return;
            }

            int newDay = day + 1;
            AsignDay(state, newDay);

            // Records the date of the advance, which ValidateCurrentDay later compares with today.
            state.ScenarioGenerationDataTick = TimeMachine.Today().Ticks;
        }

        private static void SetCurrentScenarioAsUsed(FortuneWheelState state)
        {
            state.UsedScenarios.Add(state.CurrentScenario);
        }

        private static void ClearScenarioPool(FortuneWheelState state)
        {
            state.UsedScenarios.Clear();
        }

        private static string AsignRandomScenario(GameData gameData, FortuneWheelState state)
        {
            FortuneWheelScenarioTemplate scenario = GetRandomScenario(gameData, state);
            AsignScenario(state, scenario, 1);

            state.ScenarioGenerationDataTick = TimeMachine.Today().Ticks;

            return scenario.Id;
        }

        private static void AsignScenario(FortuneWheelState state, FortuneWheelScenarioTemplate scenarioTemplate,
            int day)
        {
            state.CurrentScenario = scenarioTemplate.Id;
            AsignDay(state, day);
        }

        /// <summary>
        /// Changing the day also stamps LastDayInTicks with today, which makes IsAvailable false
        /// until the next day.
        /// </summary>
        private static void AsignDay(FortuneWheelState state, int day)
        {
            state.DayInARow = day;
            AsignCurrentTicks(state, TodayTicks());
        }

        private static void AsignCurrentTicks(FortuneWheelState state, long ticks) => state.LastDayInTicks = ticks;

        /// <summary>
        /// Returns to the tutorial at day 1. A LastDayInTicks of 0 is year 1, so the wheel counts
        /// as available. UsedScenarios and ScenarioGenerationDataTick keep their values.
        /// </summary>
        public static void Reset(FortuneWheelState fortuneWheelState)
        {
            fortuneWheelState.CurrentScenario = TutorialId;
            fortuneWheelState.DayInARow = 1;
            fortuneWheelState.LastDayInTicks = 0;
        }
    }
}
