/*
 * Joins a tournament by granting its initial rewards. Three Stop preconditions require the
 * tournament to be active and not yet joined, and the player to have enough score for the given
 * initial reward score. That score is used only by the check. Execute applies the rewards and
 * records on the active tournament state that the initial reward was taken, and when.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Utils;

public class JoinTOCommand : CommandBase
{
   private readonly List<Reward> _initRewards;
   private readonly int _initRewardScore;
   private readonly string _toId;

   public JoinTOCommand(string toId, int initRewardScore, List<Reward> initRewards)
   {
      _toId = toId;
      _initRewardScore = initRewardScore;
      _initRewards = initRewards;
   }

   public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData,
      PlayerProgress playerProgress)
   {
       return new List<RequirementCheck>
       {
           new RequirementCheck(() => RequirementChecks.CheckTOIsActive(playerProgress, _toId),
               RequirementCheckFailureBehavior.Stop),
           new RequirementCheck(() => RequirementChecks.CheckTOIsNotJoined(playerProgress, _toId),
               RequirementCheckFailureBehavior.Stop),
           new RequirementCheck(
               () => RequirementChecks.CheckEnoughScoreForJoiningTO(playerProgress, _toId, _initRewardScore),
               RequirementCheckFailureBehavior.Stop)
       };
   }

   public override void Execute(GameSession gameSession)
   {
       RewardHelper.ApplyRewards(gameSession.PlayerProgress, gameSession.GetState(), _initRewards, 0, "tournament_initial_reward"); 
       // The result is used without a null check, so it relies on the active-tournament
       // precondition having held.
       TOStateData toStateData = gameSession.PlayerProgress.TournamentsState.FindActive(_toId);
       toStateData.InitRewardTaken = true;
       // The timestamp comes from TimeMachine, with the same argument used elsewhere in these
       // commands.
       toStateData.InitRewardTakenAtSeconds = TimeMachine.NowUnixSeconds(true);
   }

   public override string Serialize()
   {
      return $"CommandName: {GetType()} _toId: {_toId}";
   }
}
