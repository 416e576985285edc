/*
 * Buys a shop offer whose price and rewards come from the offer template in game data. The
 * precondition checks that the player holds enough of the price item. Execute charges the price,
 * dispatches a consumable-changed event with the item counts before and after the charge, and then
 * grants the offer's rewards. The event and the rewards both use the caller's source string.
 */
using System.Collections.Generic;
using System.Linq;
using Analytics.Events;
using Analytics.Models;
using Welrafen.MCMU.GD;
using Match3;

public class BuyShopOfferCommand : CommandBase
{
    private readonly GameSession _gameSession;
    private readonly string _offerId;
    private readonly string _source;

    public BuyShopOfferCommand(GameSession gameSession, string offerId, string source)
    {
        _gameSession = gameSession;
        _offerId = offerId;
        _source = source;
    }

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData,
        PlayerProgress playerProgress)
    {
        // The template is looked up each time preconditions are built, so the check always uses
        // the current price; the dictionary holds exactly one item id and amount.
        var product = gameData.GetShopOfferTemplate(_offerId);
        var dict = new Dictionary<string, int> {{product.Price.ItemId, product.Price.Count}};

        return new List<RequirementCheck>
        {
            new RequirementCheck(() => RequirementChecks.CheckEnoughItems(playerProgress, dict, true),
                RequirementCheckFailureBehavior.Continue)
        };
    }

    public override void Execute(GameSession gameSession)
    {
        var product = gameSession.GameData.GetShopOfferTemplate(_offerId);
        string itemId = product.Price.ItemId;
        int itemCount = product.Price.Count;
        // The count is read before the charge so the event can report both sides. With 100 coins
        // and a price of 30, the event gets 100 and 70.
        var itemPreexistingCount = gameSession.PlayerProgress.Items.GetItemCount(itemId);
        var price = new Reward(RewardType.Item, itemId, -itemCount);

        RewardHelper.ApplyReward(gameSession.PlayerProgress, gameSession.GetState(), price, 0, _source);
        var itemCount2 = gameSession.PlayerProgress.Items.GetItemCount(itemId);

        // Only the first reward of the offer is described in the model, so the offer needs at
        // least one reward.
        var consumableChangedModel = new
            ConsumableChangedModel(product.Rewards[0].Id, null, product.Rewards[0].Count);
        // The match-3 context is attached only when an M3Core instance exists; otherwise the field
        // is left unset.
        if (M3Core.HaveInstance)
            consumableChangedModel.match3Context = M3Core.Instance.Match3Context;
        // Dispatch goes through the session captured in the constructor, while the charge and the
        // rewards use the gameSession argument.
        _gameSession.BGSEventDispatcher.DispatchEvent(new ConsumableChangedEvent(
            itemId,
            itemPreexistingCount,
            itemCount2,
            _gameSession.Match3ContextKeeper.Current,
            consumableChangedModel));

        // The price count is passed along with the rewards, while the charge above passed 0.
        RewardHelper.ApplyRewards(gameSession.PlayerProgress, gameSession.GetState(), product.Rewards, itemCount, _source);
    }

    public override string Serialize()
    {
        return $"CommandName: {GetType()}, OfferId: {_offerId}";
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var customParams = new Dictionary<string, object>();
        customParams.Add("OfferId", _offerId);

        return customParams;
    }
}
