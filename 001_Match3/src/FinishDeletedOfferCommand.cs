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

    public override IEnumerable<RequirementCheckFunc> GetPreconditionFuncs(GameData gameData, PlayerProgress playerProgress)
    {
        List<RequirementCheckFunc> ret = new List<RequirementCheckFunc>()
        {
            new RequirementCheckFunc(() => RequirementChecks.CheckOfferIsActive(playerProgress, _offerId), RequirementCheckFailureBehavior.Stop),
        };

        return ret;
    }

    public override void Execute(GameData gameData, PlayerProgress playerProgress)
    {
        TOStateData TO = playerProgress.TournamentsState.FindActiveTO(_offerId);
        if (TO != null)
        {
            TO.FinishOffer(_reason);
        }

        StoryStateData story = playerProgress.StoriesState.FindActiveStory(_offerId);
        if (story != null)
        {
            story.FinishOffer(_reason);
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
