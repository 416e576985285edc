/*
 * Sets the per-level payments-started flag on progress; RemoveValuesFromStatsMapCommand resets it
 * to false.
 */
using Welrafen.MCMU.PP;

public class SetLevelPaymentsStartedCommand : CommandBase
{
    private bool started;
    public SetLevelPaymentsStartedCommand(bool started)
    {
        this.started = started;
    }

    public override void Execute(GameSession gameSession)
    {
        gameSession.PlayerProgress.levelPaymentsStarted = started;
    }
}
