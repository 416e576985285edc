/*
 * Spends one booster item when a trick is used in a match-3 game. The trick id is resolved to an
 * item id through game data, and a precondition requires one unit. Execute applies a -1 item
 * reward, or 0 in a tutorial, drawing from the transient_ variant when any is held.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using Match3;

public class UseTrickCommand : CommandBase
{
    #region Data

    private readonly string trickId;
    private readonly bool isTutorial;
    private readonly Match3ContextBase match3Context;

    public UseTrickCommand(string trickId, bool isTutorial, Match3ContextBase match3Context)
    {
        this.trickId = trickId;
        this.isTutorial = isTutorial;
        this.match3Context = match3Context;
    }

    #endregion

    #region Logic

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        var itemType = gameData.GetTrickItemId(trickId);
        var dict = new Dictionary<string, int> { { itemType, 1 } };
        return new List<RequirementCheck>
        {
            new RequirementCheck(() =>
            {
                // The context's CanUseFreeBoosters flag is passed to the check along with a
                // required count of 1.
                return RequirementChecks.CheckEnoughItems(playerProgress, dict, match3Context.CanUseFreeBoosters);
            }, RequirementCheckFailureBehavior.Continue),
        };
    }

    public override void Execute(GameSession gameSession)
    {
        var itemId = gameSession.GameData.GetTrickItemId(trickId);

        var delta = -1;
        if (isTutorial)
            delta = 0;

        var playerProgress = gameSession.PlayerProgress;
        // Transient stock is spent first: with 2 transient units, the reward targets
        // transient_<id> with -1 and the regular item stays untouched.
        if (playerProgress.Items.GetTransientCount(itemId) > 0)
            itemId = "transient_" + itemId;

        var reward = new Reward(RewardType.Item, itemId, delta);
        RewardHelper.ApplyReward(playerProgress, gameSession.GetState(), reward, 0, "match3_trick");
    }

    #endregion

    public override string Serialize()
    {
        return $"CommandName: {this.GetType()}, " +
               $"ConsumableTemplateId: {trickId}, " +
               $"IsTutorial: {isTutorial}, " +
               $"IsTransient: {match3Context.CanUseFreeBoosters}";
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var customParameters = new Dictionary<string, object>();
        customParameters.Add("trickId", trickId);
        return customParameters;
    }
}
