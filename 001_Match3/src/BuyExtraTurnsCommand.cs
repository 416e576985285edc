/*
 * Charges the player for extra turns in a match-3 level. The price depends on how many times the
 * level has already been continued. An analytics event records the item balance change, and the
 * cost is applied as a negative item reward. A precondition checks that the player can afford it
 * before Execute runs.
 */
using System.Collections.Generic;
using Analytics.Events;
using Analytics.Models;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using Match3;
using UnityEngine;
using Utils;
using PriceHelper = Utils.PriceHelper;

public class BuyExtraTurnsCommand : CommandBase
{
    
    #region Data
    /// <summary>
    /// Session captured at construction. Execute uses it only for the event dispatcher and the
    /// current match-3 context, while price and progress come from the session passed to Execute.
    /// </summary>
    private GameSession _gameSession;
    public readonly int ContinuedTimes;
    public readonly string Source;

    public BuyExtraTurnsCommand(GameSession gameSession, int continuedTimes, string source)
    {
        _gameSession = gameSession;
        this.ContinuedTimes = continuedTimes;
        Source = source;
    }

    #endregion

    #region Logic

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        return new List<RequirementCheck>
        {
            new RequirementCheck(()=>
            {
                return RequirementChecks.CheckEnoughItemsToBuyExtraTurns(gameData, playerProgress, ContinuedTimes);
            }, RequirementCheckFailureBehavior.Continue),
        };
    }


    public override void Execute( GameSession gameSession )
    {
        Price price = PriceHelper.GetBuyExtraTurnsPrice(gameSession.GameData, ContinuedTimes);
        Reward reward = new Reward(RewardType.Item, price.ItemId, -price.Count);
        // Read before the reward is applied so the event carries old and new counts. For example,
        // a balance of 30 and a price of 9 reports 30 to 21 and applies -9.
        var prevCount = gameSession.PlayerProgress.Items.GetItemCount(price.ItemId);
        _gameSession.BGSEventDispatcher.DispatchEvent(new ConsumableChangedEvent(price.ItemId, prevCount, prevCount - price.Count, _gameSession.Match3ContextKeeper.Current, new ConsumableChangedModel("extra_turns")));
        RewardHelper.ApplyReward(gameSession.PlayerProgress, gameSession.GetState(), reward, 0, Source);
    }
    #endregion

    public override string Serialize()
    {
        return $"CommandName: {this.GetType()}, " +
               $"ContinuedTimes: {ContinuedTimes}";
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var customParameters = new Dictionary<string, object>();
        customParameters.Add("ContinuedTimes", ContinuedTimes);
        return customParameters;
    }
}
