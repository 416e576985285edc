/*
 * Finishes one expired tournament. Both preconditions stop on failure: the tournament must be
 * active, and TOIsExpired, given the stored TOManager, must pass. Execute takes the first active
 * tournament with the id and calls FinishOffer with reason Expired.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;

using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.OfferManager;
using Offers;


public class FinishExpiredTOCommand : CommandBase
{
    private readonly string _toId;
    private readonly TOManager _toManager;

    public FinishExpiredTOCommand(string offerId, TOManager TOManager)
    {
        _toId = offerId;
        _toManager = TOManager;
    }

    public override IEnumerable<RequirementCheckFunc> GetPreconditionFuncs(GameData gameData, PlayerProgress playerProgress)
    {
        List<RequirementCheckFunc> ret = new List<RequirementCheckFunc>()
        {
            new RequirementCheckFunc(() => RequirementChecks.CheckOfferIsActive(playerProgress, _toId), RequirementCheckFailureBehavior.Stop),
            new RequirementCheckFunc(() => RequirementChecks.TOIsExpired(_toManager, playerProgress, _toId), RequirementCheckFailureBehavior.Stop),
        };

        return ret;
    }

    public override void Execute(GameData gameData, PlayerProgress playerProgress)
    {
        // If no active tournament has the id, FirstOrDefault returns null; the active precondition
        // is what rules that out.
        var TO = playerProgress.TournamentsState.GetActiveTOs().FirstOrDefault(a => a.Id == _toId);

        TO.FinishOffer(OfferFinishReason.Expired);
    }



    public override string Serialize()
    {
        return string.Format("CommandName: {0}, offerId: {1} ", this.GetType(), _toId);
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var ret = new Dictionary<string, object>();

        return ret;
    }
}
