/*
 * Spends items to buy extra bomb ticks. The precondition checks that the player has enough of the
 * required item. Execute reads the configured price and charges it by applying a reward for that
 * item with a negated count. For example, a price of 5 of some item becomes a reward of -5 of that
 * item.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;

public class BuyExtraBombTicksCommand : CommandBase
{
    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        // There is a single check. Its failure behaviour is Continue rather than a hard stop, and
        // how the caller treats that is up to the command runner.
        return new List<RequirementCheck>
        {
            new RequirementCheck(() =>
            {
                return RequirementChecks.CheckEnoughItemsToBuyExtraBombTicks(gameData, playerProgress);
            }, RequirementCheckFailureBehavior.Continue)
        };
    }

    public override void Execute(GameSession gameSession)
    {
        GameData gameData = gameSession.GameData;
        PlayerProgress playerProgress = gameSession.PlayerProgress;
        Price price = Utils.PriceHelper.GetBuyExtraBombTicksPrice(gameData);

        // Negating the count turns the reward into a charge, so the normal reward pipeline deducts
        // the price.
        Reward reward = new Reward(RewardType.Item, price.ItemId, -price.Count);

        RewardHelper.ApplyReward(playerProgress, gameData, reward, false, true, null);
    }
}
