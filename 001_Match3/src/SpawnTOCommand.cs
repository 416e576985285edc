/*
 * Creates a tournament state for a manifest entry and saves player progress. Preconditions, each
 * stopping on failure, require the campaign not to be active, the time to fit From and Till, the
 * config's requirements to hold and TOIsNotExpired to pass; unlike SpawnStoryCommand there is no
 * not-finished check. Execute adds the new state to TournamentsState, starts it only for the
 * "fixed" distribution, and saves.
 */
using System.Collections.Generic;
using Welrafen.MCMU.Data;
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.Managers.Manifest.Entries;
using Welrafen.MCMU.Managers.OfferManager;
using Welrafen.MCMU.GD;
using Offers;

public class SpawnTOCommand : CommandBase
{

    private readonly EntryTO _entry;
    private readonly TournamentConfig _config;
    private readonly OfferTriggerType _trigger;
    private readonly TOManager _toManager;

    public SpawnTOCommand(EntryTO entry, TournamentConfig offerDataConfig, OfferTriggerType trigger, TOManager TOManager)
    {
        _entry = entry;
        _config = offerDataConfig;
        _trigger = trigger;
        _toManager = TOManager;
    }

    public override IEnumerable<RequirementCheckFunc> GetPreconditionFuncs(GameData gameData, PlayerProgress playerProgress)
    {
        List<RequirementCheckFunc> ret = new List<RequirementCheckFunc>()
        {
            new RequirementCheckFunc(() => RequirementChecks.CheckOfferIsNotActive(playerProgress, _entry.CampaignId), RequirementCheckFailureBehavior.Stop),
            new RequirementCheckFunc(() => RequirementChecks.DistributionTimeIsSuitable(_entry.From, _entry.Till), RequirementCheckFailureBehavior.Stop),
            new RequirementCheckFunc(() => RequirementChecks.OfferRequirementsAreSatisfied(gameData, playerProgress, _entry.CampaignId, _config.GetRequirements()), RequirementCheckFailureBehavior.Stop),
            new RequirementCheckFunc(() => RequirementChecks.TOIsNotExpired(_toManager, playerProgress, _entry, _config), RequirementCheckFailureBehavior.Stop),
        };

        return ret;
    }

    public override void Execute(GameData gameData, PlayerProgress playerProgress)
    {
        DistributionData distributionData = new DistributionData(_entry.Distribution, _entry.Till, _entry.Duration);
      
        TOStateData TOState = new TOStateData(_entry.CampaignId, distributionData);

        playerProgress.TournamentsState.AddTO(TOState);

        // The comparison is exact and case-sensitive; for any other distribution value the
        // tournament is added but left unstarted.
        if (distributionData.Distribution == "fixed")
        {
            TOState.Start();
        }

        // Saving comes after adding and the optional Start, so the saved progress includes the new
        // tournament and whether it started.
        playerProgress.SavePlayerProgress();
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
