/*
 * Checks that the fortune wheel state matches the current day and, when it does not, asks
 * FortuneWheelManager to reassign it from game data.
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.FortuneWheel;
using Welrafen.MCMU.PP;

public class FortuneWheelValidateCommand : CommandBase
{
    public override void Execute(GameSession gameSession)
    {
        // A state that validates is left untouched, so running this repeatedly on the same day
        // changes nothing.
        if (!FortuneWheelManager.ValidateCurrentDay(gameSession.PlayerProgress.FortuneWheelState))
        {
            FortuneWheelManager.TryReasign(gameSession.GameData, gameSession.PlayerProgress.FortuneWheelState);
        }
    }
}
