/*
 * Resets the per-level stats on progress: start time to 0, unlocked version to -1, payments flag
 * to false.
 */
using Welrafen.MCMU.PP;

public class RemoveValuesFromStatsMapCommand : CommandBase
{
    public override void Execute(GameSession gameSession)
    {
        gameSession.PlayerProgress.levelStartedTime = 0;
        gameSession.PlayerProgress.levelUnlockedVersion = -1;
        gameSession.PlayerProgress.levelPaymentsStarted = false;
    }
}
