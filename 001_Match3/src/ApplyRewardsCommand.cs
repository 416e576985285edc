/*
 * Applies a stored list of rewards to the session's player progress, passing its price and source
 * through to RewardHelper; it declares no preconditions, so any precondition check on it passes.
 */
using System.Collections.Generic;

public class ApplyRewardsCommand : CommandBase
{
   private readonly List<Reward> _rewards;
   private readonly int _price;
   private readonly string _source;

   public ApplyRewardsCommand(List<Reward> rewards, int price, string source)
   {
      _rewards = rewards;
      _price = price;
      _source = source;
   }

   public override void Execute(GameSession gameSession)
   {
      RewardHelper.ApplyRewards(gameSession.PlayerProgress, gameSession.GetState(), _rewards, _price, _source);
   }
}
