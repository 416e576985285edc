/*
 * Runs commands against one game session. Execute evaluates the command's preconditions and, only
 * if they all return Ok, adds the elapsed play time to progress, executes the command, sends an
 * analytics event named after the command type and saves progress. TryExecute first runs the cheap
 * check, so a command that fails it is dropped without error logs. Failed checks in Execute are
 * logged as errors with every result gathered so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrafen.MCMU.GD;
using Newtonsoft.Json;
using UnityEngine;

public class CommandProcessor
{
   private readonly GameSession _gameSession;

   /// <summary>
   /// Starts at 0, so the first executed command credits all the time since Unity started.
   /// </summary>
   private float _lastCommandExecuteTime;

   public CommandProcessor(GameSession gameSession)
   {
      _gameSession = gameSession;
   }

   public void Execute(CommandBase command)
   {
      if (!CheckPreconditions(command))
         return;

      var currentTime = Time.time;
      // Time.time is in seconds. The cast truncates, so a gap of 2.7 s adds 2 and the 0.7 is lost
      // rather than carried forward.
      var diff = currentTime - _lastCommandExecuteTime;
      _gameSession.PlayerProgress.TimeInGame += (int) diff;
      _lastCommandExecuteTime = Time.time;

      // Progress is saved after the analytics call, so whatever Execute changed is persisted in
      // the same call.
      command.Execute(_gameSession);
      AnalyticsHelper.Event(command.GetType().ToString(), command.SerializeForCustomEvent());
      _gameSession.PlayerProgress.SavePlayerProgress(false);
   }

   private bool CheckPreconditions(CommandBase command)
   {
      // Unlike CommandBase.CheckPreconditions, this gathers the results and decides pass or fail
      // in one place.
      IEnumerable<RequirementCheck> checks = command.GetPreconditions(_gameSession.GameData, _gameSession.PlayerProgress);
      List<RequirementCheckResult> checkResults = new List<RequirementCheckResult>();

      if (checks != null)
      {
         foreach (RequirementCheck checker in checks)
         {
            RequirementCheckResult result = checker.CheckFunc();
            checkResults.Add(result);

            // A Stop failure aborts at once, so the log lists only the checks run so far.
            if (result != RequirementCheckResult.Ok && checker.FailureBehavior == RequirementCheckFailureBehavior.Stop)
            {
               LogCheckResults(checkResults, command.GetType());
               return false;
            }
         }
      }

      // Failures from Continue checks are caught here, after all checks have run, so any non-Ok
      // result blocks execution.
      bool somethingFailed = checkResults.Any(x => x != RequirementCheckResult.Ok);

      if (somethingFailed)
      {
         LogCheckResults(checkResults, command.GetType());
         return false;
      }

      return true;
   }

   public void TryExecute(CommandBase command)
   {
      // CheckFast short-circuits silently; if it passes, Execute evaluates the same checks again
      // before running.
      if (command.CheckFast(_gameSession.GameData, _gameSession.PlayerProgress))
         Execute(command);
   }

   private void LogCheckResults(List<RequirementCheckResult> checkResults, Type command)
   {
      Debug.LogError($"Tried to Execute command with failed preconditions: {command}");
      foreach (var check in checkResults)
      {
         Debug.LogError($"     - {check}");
      }
   }
}
