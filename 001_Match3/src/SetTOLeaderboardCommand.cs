/*
 * Stores the player's internal user id and leaderboard id on an active, joined tournament. Three
 * Stop preconditions require the tournament to be active and joined, and the leaderboard id not
 * yet set. Once the ids are written, later attempts fail that last check, so the ids are set at
 * most once when run through CommandProcessor.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;

public class SetTOLeaderboardCommand : CommandBase
{
    private readonly string _toId;
    private readonly int _internalUserId;
    private readonly int _leaderboardId;

    public SetTOLeaderboardCommand(string toId, int internalUserId, int leaderboardId)
    {
        _toId = toId;
        _internalUserId = internalUserId;
        _leaderboardId = leaderboardId;
    }

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData,
        PlayerProgress playerProgress)
    {
        return new List<RequirementCheck>
        {
            new RequirementCheck(() => RequirementChecks.CheckTOIsActive(playerProgress, _toId),
                RequirementCheckFailureBehavior.Stop),
            new RequirementCheck(() => RequirementChecks.CheckTOIsJoined(playerProgress, _toId),
                RequirementCheckFailureBehavior.Stop),
            new RequirementCheck(() => RequirementChecks.CheckTOLeaderboardIDNotSet(playerProgress, _toId),
                RequirementCheckFailureBehavior.Stop)
        };
    }

    public override void Execute(GameSession gameSession)
    {
        // The result is used without a null check, so it relies on the active-tournament
        // precondition.
        TOStateData toStateData = gameSession.PlayerProgress.TournamentsState.FindActive(_toId);
        toStateData.InternalUserID = _internalUserId;
        // Setting LeaderboardID is what makes the CheckTOLeaderboardIDNotSet precondition fail for
        // later attempts.
        toStateData.LeaderboardID = _leaderboardId;
    }

    public override string Serialize()
    {
        return $"CommandName: {GetType()} _toId: {_toId}";
    }
}
