/*
 * Debug menu actions for the puzzle content model. Each action looks the model up in the content
 * manager on every call and does nothing when none is loaded; Reset is the one exception. Point
 * changes save player progress at once, and the reward actions show their popup and hide the debug
 * window. The two test actions run a loop of simulated level wins or reward steps and log each
 * step.
 */
using Weldavo.Core.Extensions;
using LoadableContent.Puzzle.Logic;
using Utils;
using Match3;

namespace UI.Common.DebugMenu
{
    class PuzzlesDebugPanel : DebugMenuPanel
    {
        public PuzzleModel GetActive()
        {
            return GameSession.ContentManager.GetModel<PuzzleModel>();
        }
        
        [UIAction]
        public void Load()
        {
            var model = GetActive();
            // Switches the FSM to a LevelLoaderState that carries the model's loading UI path, a
            // new PuzzleGameState and the scene name "CNYScene".
            if (model != null) GameSession.FSM.SetState(new LevelLoaderState(GetActive().GetLoadingUIPath(), GameSession, new PuzzleGameState(GameSession, model), "CNYScene", true, true));
        }

        [UIAction]
        public void AddPoints()
        {
            var model = GetActive();
            if (model != null)
            {
                model.AddPoints(5);
                GameSession.PlayerProgress.SavePlayerProgress();
            }
        }

        [UIAction]
        public void RemovePoints()
        {
            var model = GetActive();
            if (model != null)
            {
                // Sets the points total to zero rather than subtracting from it.
                model.SetPoints(0);
                GameSession.PlayerProgress.SavePlayerProgress();
            }
        }

        [UIAction]
        public void Reset()
        {
            // Resets the stored puzzle state without checking for an active model, then reloads
            // the town scene.
            GameSession.PlayerProgress.PuzzleState.DBG_Reset();

            ReloadTownScene();
        }
        
        [UIAction]
        public void PointsTriggerTest()
        {
            var model = GetActive();
            if (model != null)
            {
                // Runs 51 iterations, with i from 0 to 50. Each one builds a Saga context for
                // level index i and passes it to OnLevelWin. The log counts from 1, so it prints
                // levels 1 to 51.
                for (int i = 0; i <= 50; i++)
                {
                    UnityEngine.Debug.Log(string.Format($"Complete level {i+1}"));
                    Match3ContextBase levelData = new Match3ContextBase(GameSession, GameSession.Match3LevelsProvider.GetLevel(i) as Match3LevelStructure, Match3ContextType.Saga);
                    model.OnLevelWin(levelData);
                }
              
            }
        }

        [UIAction]
        public void SimplePointsReward()
        {
            var model = GetActive();
            if (model != null)
            {
                model.ShowSimplePointsReward(null);
                HideWindow();
            }
        }

        [UIAction]
        public void PremiumPointsReward()
        {
            var model = GetActive();
            if (model != null) 
            {
                model.ShowPremiumPointsReward(null);
                HideWindow();
            }
        }

        [UIAction]
        public void FirstReward()
        {
            var model = GetActive();
            if (model != null)
            {
                model.ShowReward(model.Reward.First(), null);
                HideWindow();
            }
        }

        [UIAction]
        public void LastReward()
        {
            var model = GetActive();
            if (model != null)
            {
                model.ShowReward(model.Reward.Last(), null);
                HideWindow();
            }
        }

        [UIAction]
        public void RewardsTest()
        {
            var model = GetActive();
            if (model != null)
            {
                // Clears reward progress first so the loop starts fresh. For steps 1 to 10 it then
                // logs how many rewards GetActiveRewards returns, or "null". It completes the
                // current reward only when the list is not null.
                model.ResetRewards();
                
                for (var i = 1; i <= 10; i++)
                {
                    var rewards = model.GetActiveRewards(i);
                    var dbgMessage = rewards?.Count.ToString() ?? "null";
                    UnityEngine.Debug.Log($"i={i} | rewards={dbgMessage}");
                    
                    if (rewards != null)
                    {
                        model.CompleteCurrentReward();
                    }
                }
            }
        }
    }
}
