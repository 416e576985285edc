using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Events.UIEvents;

public class CompleteOfferPackCommand : CommandBase
{
    public readonly string OfferId;

    public CompleteOfferPackCommand(string id)
    {
        OfferId = id;
    }

    public override IEnumerable<RequirementCheckFunc> GetPreconditionFuncs(GameData gameData, PlayerProgress playerProgress)
    {
        List<RequirementCheckFunc> ret = new List<RequirementCheckFunc>()
        {
            new RequirementCheckFunc(() => RequirementChecks.CheckOfferPackExists(gameData, OfferId), RequirementCheckFailureBehavior.Stop),
            new RequirementCheckFunc(() => RequirementChecks.CheckOfferPackIsActive(playerProgress, OfferId), RequirementCheckFailureBehavior.Stop),
        };

        return ret;
    }

    public override void Execute(GameData gameData, PlayerProgress playerProgress)
    {
        OfferStateBase offer = playerProgress.OffersState.GetOfferById(OfferId);
        offer.FinishedSec = TimeHelper.NowTotalSeconds();
        Events.UIEvents.UIEventManager.OnEvent(new OfferFinishedEvent(OfferId, OfferFinishReason.Applied));
    }

    public override string Serialize()
    {
        return string.Format("CommandName: {0}, offerId: {1}", this.GetType(), OfferId);
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var ret = new Dictionary<string, object>();
        return ret;
    }
}
