/*
 * Ends an offer whose manifest entry has been switched off. Both preconditions stop on failure:
 * the offer must be active and the entry must be deactivated. Execute looks the id up among active
 * tournaments and active stories separately and finishes each match with reason
 * DeactivatedInManifest; if neither list holds it, nothing changes.
 */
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

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        // The fields are copied into locals so the check lambdas capture these values rather than
        // the command instance.
        var offerId = _offerId;
        var active = _isActiveInManifest;
        List<RequirementCheck> ret = new List<RequirementCheck>()
        {
            new RequirementCheck(() => RequirementChecks.CheckOfferIsActive(playerProgress, offerId), RequirementCheckFailureBehavior.Stop),
            new RequirementCheck(() => RequirementChecks.CheckEntryIsDeactivated(active), RequirementCheckFailureBehavior.Stop),
        };

        return ret;
    }

    public override void Execute(GameSession gameSession)
    {
        PlayerProgress playerProgress = gameSession.PlayerProgress;
        var TO = playerProgress.TournamentsState.FindActive(_offerId);
        if (TO == null)
        {
            //ничего не делаем, т.к. оффер не активен
        }
        else
        {
            // The tournament and story lookups are independent, so an id found in both lists
            // finishes both.
            TO.Finish(OfferFinishReason.DeactivatedInManifest);
        }

        var story = playerProgress.StoriesState.FindActive(_offerId);
        if (story == null)
        {
            //ничего не делаем, т.к. оффер не активен
        }
        else
        {
            story.Finish(OfferFinishReason.DeactivatedInManifest);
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
