/*
 * Finishes one story whose time is up. It overrides GetPreconditionFuncs and the Execute overload
 * taking GameData and PlayerProgress rather than a GameSession. Both preconditions stop on
 * failure: the story must be active and expired. Execute picks the first active story with the id
 * and calls FinishOffer with reason Expired.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.OfferManager;

public class FinishExpiredStoryCommand : CommandBase
{
    private readonly string _storyId;
    private readonly StoriesManager _storiesManager;

    public FinishExpiredStoryCommand(string offerId, StoriesManager storiesManager)
    {
        _storyId = offerId;
        _storiesManager = storiesManager;
    }

    public override IEnumerable<RequirementCheckFunc> GetPreconditionFuncs(GameData gameData, PlayerProgress playerProgress)
    {
        List<RequirementCheckFunc> ret = new List<RequirementCheckFunc>()
        {
            new RequirementCheckFunc(() => RequirementChecks.CheckOfferIsActive(playerProgress, _storyId), RequirementCheckFailureBehavior.Stop),
            new RequirementCheckFunc(() => RequirementChecks.StoryIsExpired(playerProgress, _storyId), RequirementCheckFailureBehavior.Stop),
        };

        return ret;
    }

    public override void Execute(GameData gameData, PlayerProgress playerProgress)
    {
        // FirstOrDefault gives null when no active story has this id, so the active-story
        // precondition must hold before Execute runs.
        var story = playerProgress.StoriesState.GetActiveStories()
            .FirstOrDefault(a => a.Id == _storyId);

        story.FinishOffer(OfferFinishReason.Expired);
    }

    public override string Serialize()
    {
        return string.Format("CommandName: {0}, offerId: {1} ", this.GetType(), _storyId);
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var ret = new Dictionary<string, object>();

        return ret;
    }
}
