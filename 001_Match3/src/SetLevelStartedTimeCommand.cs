/*
 * Stores when the current level started; RemoveValuesFromStatsMapCommand resets this field to 0.
 */
using Welrafen.MCMU.PP;

public class SetLevelStartedTimeCommand : CommandBase
{
    private long time;

    public SetLevelStartedTimeCommand(long time)
    {
        this.time = time;
    }

    public override void Execute(GameSession gameSession)
    {
        gameSession.PlayerProgress.levelStartedTime = time;
    }
}
