using System.Collections.Generic;
using Welrafen.MCMU.GD;

using Offers;

public class DeactivateOfferCommand : CommandBase
{
    private readonly string _offerId;
    private readonly bool _isActiveInManifest;

    public DeactivateOfferCommand(string offerId, bool isActiveInManifest)
    {
        _offerId = offerId;
        _isActiveInManifest = isActiveInManifest;
    }

    public override IEnumerable<RequirementCheckFunc> GetPreconditionFuncs(GameData gameData, PlayerProgress playerProgress)
    {
        var offerId = _offerId;
        var active = _isActiveInManifest;
        List<RequirementCheckFunc> ret = new List<RequirementCheckFunc>()
        {
            new RequirementCheckFunc(() => RequirementChecks.CheckOfferIsActive(playerProgress, offerId), RequirementCheckFailureBehavior.Stop),
            new RequirementCheckFunc(() => RequirementChecks.CheckEntryIsDeactivated(active), RequirementCheckFailureBehavior.Stop),
        };

        return ret;
    }

    public override void Execute(GameData gameData, PlayerProgress playerProgress)
    {
        var TO = playerProgress.TournamentsState.FindActiveTO(_offerId);
        if (TO == null)
        {
            //ничего не делаем, т.к. оффер не активен
        }
        else
        {
            TO.FinishOffer(OfferFinishReason.DeactivatedInManifest);
        }

        var story = playerProgress.StoriesState.FindActiveStory(_offerId);
        if (story == null)
        {
            //ничего не делаем, т.к. оффер не активен
        }
        else
        {
            story.FinishOffer(OfferFinishReason.DeactivatedInManifest);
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
