/*
 * Finishes a tournament for the player. Three Stop preconditions require the tournament to be
 * active and joined, and its result reward not yet taken. Execute grants the result rewards, marks
 * the tournament finished with the reward taken, and moves the player's league down, up or nowhere
 * according to the action given.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;

public class CompleteTOCommand : CommandBase
{
   private readonly string _toId;
   private readonly TOResultLeagueAction _leagueAction;
   private readonly List<Reward> _reward;

   public CompleteTOCommand(string toId, List<Reward> reward, TOResultLeagueAction leagueAction)
   {
      _toId = toId;
      _reward = reward;
      _leagueAction = leagueAction;
   }

   public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData,
      PlayerProgress playerProgress)
   {
      return new List<RequirementCheck>
      {
         new RequirementCheck(() => RequirementChecks.CheckTOIsActive(playerProgress, _toId),
            RequirementCheckFailureBehavior.Stop),
         new RequirementCheck(() => RequirementChecks.CheckTOIsJoined(playerProgress, _toId),
            RequirementCheckFailureBehavior.Stop),
         new RequirementCheck(() => RequirementChecks.CheckTOResultRewardNotTaken(playerProgress, _toId),
            RequirementCheckFailureBehavior.Stop)
      };
   }

   public override void Execute(GameSession gameSession)
   {
       // Rewards are applied before the state is changed; the source tag identifies them as
       // tournament completion rewards.
       RewardHelper.ApplyRewards(gameSession.PlayerProgress, gameSession.GetState(), _reward, 0, "tournament_complete_reward");
       // The result is used without a null check, so it relies on the tournament still being
       // active, which the first precondition tests when the command runs through
       // CommandProcessor.
       TOStateData toStateData = gameSession.PlayerProgress.TournamentsState.FindActive(_toId);
       toStateData.Finish(OfferFinishReason.Applied);
       // This flag is what the third precondition reads, so a second run of this command is
       // refused.
       toStateData.FinishRewardTaken = true;
       // Only DEMOTE and PROMOTE change League, by exactly one step; any other action leaves it as
       // it is.
       switch (_leagueAction)
       {
           case TOResultLeagueAction.DEMOTE:
               gameSession.PlayerProgress.League--;
               break;
           case TOResultLeagueAction.PROMOTE:
               gameSession.PlayerProgress.League++;
               break;
       }
   }

   public override string Serialize()
   {
      return $"CommandName: {GetType()} _toId: {_toId}";
   }
}
