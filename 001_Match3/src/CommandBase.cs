/*
 * Base class for player actions that CommandProcessor runs. Subclasses supply Execute and may
 * override GetPreconditions, Serialize and DoSerializeForCustomEvent. Preconditions are a list of
 * deferred checks, each with a failure behaviour: Stop ends evaluation and Continue lets the
 * remaining checks run. CheckFast and CheckPreconditions evaluate the same list in two ways.
 */
using System.Collections.Generic;
using System.Linq;
using Welrafen.MCMU.GD;

public abstract class CommandBase
{
   public abstract void Execute(GameSession gameSession);

   /// <summary>
   /// Returns true when there are no preconditions. Otherwise All stops at the first result that
   /// isn't Ok, so later checks are not run and nothing is logged.
   /// </summary>
   public bool CheckFast(GameData gameData, PlayerProgress playerProgress)
   {
      var preconds = GetPreconditions(gameData, playerProgress);

      if (preconds != null)
         return preconds.All(checker => checker.CheckFunc() == RequirementCheckResult.Ok);

      return true;
   }

   /// <summary>
   /// Collects each result in order and stops after the first failing check marked Stop. A failing
   /// Continue check is recorded and evaluation goes on. A null list yields an empty result list.
   /// </summary>
   public IEnumerable<RequirementCheckResult> CheckPreconditions(GameData gameData, PlayerProgress playerProgress)
   {
      var requirements = GetPreconditions(gameData, playerProgress);
      List<RequirementCheckResult> checkResults = new List<RequirementCheckResult>();

      if (requirements == null)
         return checkResults;

      foreach (var checker in requirements)
      {
         var result = checker.CheckFunc();
         checkResults.Add(result);

         if (result != RequirementCheckResult.Ok)
         {
            if (checker.FailureBehavior == RequirementCheckFailureBehavior.Stop)
               return checkResults;
         }
      }

      return checkResults;
   }

   /// <summary>
   /// Null means the command has no requirements; callers treat this the same as every check
   /// passing.
   /// </summary>
   public virtual IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
   {
      return null;
   }

   public virtual string Serialize()
   {
      return $"Command: {GetType()}";
   }

   /// <summary>
   /// Public wrapper so that only subclasses override the protected hook.
   /// </summary>
   public Dictionary<string, object> SerializeForCustomEvent()
   {
      return DoSerializeForCustomEvent();
   }

   /// <summary>
   /// Null here is passed to analytics as "no custom parameters".
   /// </summary>
   protected virtual Dictionary<string, object> DoSerializeForCustomEvent()
   {
      return null;
   }
}
