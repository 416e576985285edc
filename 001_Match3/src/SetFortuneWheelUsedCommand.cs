/*
 * Grants today's fortune wheel reward and then advances the wheel. The reward template comes from
 * FortuneWheelManager, based on game data and progress. Its rewards are applied under the source
 * "fortune_wheel", and the current scenario and day are logged. CompleteCurrentDay runs last.
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.FortuneWheel;
using Welrafen.MCMU.PP;
using Helpers.Log;
using UnityEngine;

public class SetFortuneWheelUsedCommand : CommandBase
{
    public override void Execute(GameSession gameSession)
    {
        FortuneWheelElementTemplate fortuneWheelElementTemplate =
            FortuneWheelManager.GetCurrentReward(gameSession.GameData, gameSession.PlayerProgress);
        RewardHelper.ApplyRewards(gameSession.PlayerProgress, gameSession.GetState(),
            fortuneWheelElementTemplate.Rewards, 0, "fortune_wheel");

        // Scenario and day are logged before CompleteCurrentDay runs, so they are the values the
        // reward was chosen for.
        LogHelper.LogFormat(LogLevel.Debug, Color.yellow,
            "Applied fortune wheel template: scenario id {0}, day {1}, {2}",
            gameSession.PlayerProgress.FortuneWheelState.CurrentScenario,
            gameSession.PlayerProgress.FortuneWheelState.DayInARow,
            fortuneWheelElementTemplate.ToString());

        FortuneWheelManager.CompleteCurrentDay(gameSession.GameData, gameSession.PlayerProgress.FortuneWheelState);
    }
}
