/*
 * Sets up a fresh player: a precondition requires the progress to be new, and Execute puts match-3
 * progress at level index 0.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using Utils;

public class InitialCommand : CommandBase
{
    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        return new List<RequirementCheck>
        {
            new RequirementCheck(()=>
            {
                return RequirementChecks.CheckPlayerProgressIsNew(playerProgress);
            }, RequirementCheckFailureBehavior.Continue),
        };
    }

    public override void Execute( GameSession gameSession )
    {
        gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex = 0;
    }
}
