/*
 * Creates and starts a story for a manifest entry. Its four preconditions, each stopping on
 * failure, require the campaign to be neither active nor finished, the current time to suit the
 * entry's From and Till, and the config's requirements to be met. Execute builds the story state
 * from the entry's distribution data, merges any unsynced record for the same id, registers and
 * starts it, then sends an OFFER_INITED analytics event through StoriesManager.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Data;
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.Managers.Manifest.Entries;
using Welrafen.MCMU.Managers.OfferManager;
using Welrafen.MCMU.GD;

using Offers;

public class SpawnStoryCommand : CommandBase
{
    private readonly EntrySE _entry;
    private readonly StoryConfig _config;
    private readonly OfferTriggerType _trigger;
    private readonly StoriesManager _storiesManager;

    public SpawnStoryCommand(EntrySE entry, StoryConfig config, OfferTriggerType trigger, StoriesManager manager)
    {
        _entry = entry;
        _config = config;
        _trigger = trigger;
        _storiesManager = manager;
    }

    public override IEnumerable<RequirementCheckFunc> GetPreconditionFuncs(GameData gameData, PlayerProgress playerProgress)
    {
        List<RequirementCheckFunc> ret = new List<RequirementCheckFunc>()
        {
            new RequirementCheckFunc(() => RequirementChecks.CheckOfferIsNotActive(playerProgress, _entry.CampaignId), RequirementCheckFailureBehavior.Stop),
            new RequirementCheckFunc(() => RequirementChecks.CheckOfferIsNotFinished(playerProgress, _entry.CampaignId), RequirementCheckFailureBehavior.Stop),
            new RequirementCheckFunc(() => RequirementChecks.DistributionTimeIsSuitable(_entry.From, _entry.Till), RequirementCheckFailureBehavior.Stop),
            new RequirementCheckFunc(() => RequirementChecks.OfferRequirementsAreSatisfied(gameData, playerProgress, _entry.CampaignId, _config.requierements), RequirementCheckFailureBehavior.Stop),
        };

        return ret;
    }

    public override void Execute(GameData gameData, PlayerProgress playerProgress)
    {
        DistributionData distributionData = new DistributionData(_entry.Distribution, _entry.Till, _entry.Duration);

        // The third argument is true only below level index 20: index 19 gives true, index 20
        // gives false.
        StoryStateData offerState = new StoryStateData(_entry.CampaignId, distributionData, playerProgress.currentLevelIndex < 20);

        if (playerProgress.unsyncedStories != null)
        {
            // Only the first unsynced record with this id is merged into the new state, and that
            // happens before the removal below.
            StoriesSyncModel existingDTO = playerProgress.unsyncedStories.FirstOrDefault(a => a.eventID == offerState.Id);
            if (existingDTO != null)
                StoriesSyncModel.Sync(offerState, existingDTO);

            // RemoveAll drops every record with this id, including any duplicates that were not
            // merged.
            playerProgress.unsyncedStories.RemoveAll(a => a.eventID == offerState.Id);
        }

        // The story is added to StoriesState before Start is called on it.
        playerProgress.StoriesState.AddStory(offerState);
        offerState.Start();

        //Отправляем аналитику, нажатие виджета+запуск истории
        _storiesManager.SendAnalyticsEvent("OFFER_INITED", string.Empty);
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
