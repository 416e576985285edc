/*
 * Updates the player's last visit date. A precondition compares the new time with the stored last
 * visit time before Execute writes it.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;

public class SetLastVisitTimeCommand : CommandBase
{
    /// <summary>
    /// Public and writable, so the value can change after construction; the precondition lambda
    /// reads it only when the check runs.
    /// </summary>
    public long CurrentTime;

    public SetLastVisitTimeCommand(long currentTime)
    {
        CurrentTime = currentTime;
    }

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        return new List<RequirementCheck>
        {
            new RequirementCheck(() =>
            {
                return RequirementChecks.CurrentTimeBiggerLastVisitTime(playerProgress, CurrentTime);
            }, RequirementCheckFailureBehavior.Continue),
        };
    }

    public override void Execute(GameSession gameSession)
    {
        gameSession.PlayerProgress.LastVisitActionDate = CurrentTime;
    }

    public override string Serialize()
    {
        return $"CommandName: {this.GetType()} new: {CurrentTime}";
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var customParameters = new Dictionary<string, object>();
        // The analytics key is the literal "New: ", with the colon and space included.
        customParameters.Add("New: ", CurrentTime);
        return customParameters;
    }
}
