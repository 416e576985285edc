/*
 * Finishes an offer pack the player has taken up. Both preconditions, that the pack exists in
 * GameData and is active in PlayerProgress, stop on failure. Execute then records the finish time
 * on the offer's state and raises an OfferFinishedEvent with reason Applied, so UI listeners learn
 * that the pack ended.
 */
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

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        List<RequirementCheck> ret = new List<RequirementCheck>()
        {
            new RequirementCheck(() => RequirementChecks.CheckOfferPackExists(gameData, OfferId), RequirementCheckFailureBehavior.Stop),
            new RequirementCheck(() => RequirementChecks.CheckOfferPackIsActive(playerProgress, OfferId), RequirementCheckFailureBehavior.Stop),
        };

        return ret;
    }

    public override void Execute(GameSession gameSession)
    {
        PlayerProgress playerProgress = gameSession.PlayerProgress;
        OfferStateBase offer = playerProgress.OffersState.GetOfferById(OfferId);
        // Setting FinishedSec to the current total seconds marks the state finished; the lookup
        // above has no null check, so it relies on the active-pack precondition holding.
        offer.FinishedSec = TimeHelper.NowTotalSeconds();
        Events.UIEvents.UIEventManager.OnEvent(new OfferFinishedEvent(OfferId, OfferFinishReason.Applied));
    }

    public override string Serialize()
    {
        return string.Format("CommandName: {0}, offerId: {1}", this.GetType(), OfferId);
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        // No command-specific fields are added, so the custom event carries only what the base
        // class adds.
        var ret = new Dictionary<string, object>();
        return ret;
    }
}
