/*
 * Ends an active offer with a reason chosen by the caller. The one precondition, stopping on
 * failure, is that the offer is active. Execute finishes the matching active tournament and the
 * matching active story, each only if found, so a missing entry in either list is skipped.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Offers;

public class FinishDeletedOfferCommand : CommandBase
{
    private readonly string _offerId;
    private readonly OfferFinishReason _reason;

    public FinishDeletedOfferCommand(string offerId, OfferFinishReason reason)
    {
        _offerId = offerId;
        _reason = reason;
    }

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        List<RequirementCheck> ret = new List<RequirementCheck>()
        {
            new RequirementCheck(() => RequirementChecks.CheckOfferIsActive(playerProgress, _offerId), RequirementCheckFailureBehavior.Stop),
        };

        return ret;
    }

    public override void Execute(GameSession gameSession)
    {
        PlayerProgress playerProgress = gameSession.PlayerProgress;
        TOStateData TO = playerProgress.TournamentsState.FindActive(_offerId);
        if (TO != null)
        {
            // Both lookups use the same id, so one offer id can end a tournament and a story
            // together.
            TO.Finish(_reason);
        }

        StoryStateData story = playerProgress.StoriesState.FindActive(_offerId);
        if (story != null)
        {
            story.Finish(_reason);
        }
    }

    public override string Serialize()
    {
        return string.Format("CommandName: {0}, ", this.GetType());
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var ret = new Dictionary<string, object>();
        return ret;
    }
}
