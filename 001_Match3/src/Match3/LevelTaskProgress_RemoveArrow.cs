/*
 * Tracks a goal of removing arrows. The target is fixed from GetAmountValue, and then the ice
 * cream manager is told the task exists. A destroyed arrow model plays a released-goal effect, and
 * the effect's callback flies it toward the task. CalculateDestroyLeft estimates the fewest chip
 * destructions still needed to finish.
 */
using Weldavo.Core.Extensions;

namespace Match3
{
    public sealed class LevelTaskProgress_RemoveArrow : LevelTaskProgress_RequireAmountBase 
    {
        public LevelTaskProgress_RemoveArrow(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
        {
            var a = GetAmountValue();
            Initialize(a);
            SetRequiredAmount(a); // Need for SpoonHighlightChecker
            
            // Called after Initialize and SetRequiredAmount, so the manager receives the task with
            // its amount already set.
            M3Core.Instance.IceCreamManager.OnTaskInit(this);
        }
        
        public override bool OnChipModelDestroyed(ChipModelBase model)
        {
            if (IsComplete())
                return false;
            
            if (model is ChipModelArrow arrow)
            {
                string uiElementBefore = arrow.GetUiElementName_FlyToTask_RemoveArrow();
                System.Action<ReusableFxGoal> callback = new System.Action<ReusableFxGoal>((ReusableFxGoal prefabObj) => {
                    M3Core.Instance.ProcessManager.StartLogicProcess(
                        new CollectLevelTask_FlyAfterIdle_LogicProcess(this, model.rootChip.Pos, prefabObj, -1, AudioClipName.item_to_target_2.ToString()));
                });
                PlayReleasedGoalFxProcess_LogicProcess logic = new PlayReleasedGoalFxProcess_LogicProcess(uiElementBefore, model.rootChip.Pos, callback);
                M3Core.Instance.ProcessManager.StartLogicProcess(logic);
                
                M3Core.Instance.GameSounds.PlaySound(AudioClipName.item_to_target_fly);
                return true;
            }

            return false;
        }
        
        
        // =======================
        // LEVEL TASK DESCRIPTION
        // =======================
        public override TaskIconType GetTaskIconType()
        {
            return TaskIconType.REMOVE_ARROW;
        }

        /// <summary>
        /// Описание у цели
        /// </summary>
        public override string GetTaskTextDescription()
        {
            return "LevelTaskTextDescription_RemoveArrow".Replace(Utils.Constants.SubstringToReplace_Amount, Amount.ToString());
        }
        
        
        // =======================
        // INTERACTIONS
        // =======================

        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_RemoveArrow();
        }

        public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
        {
            return new SpoonHighlightChecker_RemoveArrow(this);
        }

        public override int CalculateDestroyLeft()
        {
			int res = 0;

			// A negative Amount is treated as 0, so GetRange never gets a negative count.
			var target = System.Math.Max(0, Amount);
			var found = new System.Collections.Generic.List<int>();
			M3Core.Instance.Grid.GetChipsByFunc(chip => chip.Properties.HasArrow).Do(chip =>
			{
				found.Add(CalculateDestroyLeftForChip(chip) + 1); // After destroying a chip with an arrow, the arrow hits the target immediately, so the chip must be destroyed first ( + 1 )
			});

			// With more arrow chips than needed, only the cheapest target entries count. For
			// Amount 2 and chip costs 0, 3 and 1, the entries are 1, 4 and 2; sorted they are 1,
			// 2, 4; keeping two gives 1 and 2, which sum to 3.
			if (found.Count > target)
			{
				found.Sort((a, b) => a - b);
				found = found.GetRange(0, target);
			}

			res = found.Sum();
			// With fewer arrow chips than needed, each missing arrow adds 1: Amount 3 with one
			// chip of cost 2 gives 3 + 2 = 5.
			if (target > found.Count)
				res += target - found.Count;
			
			return res;
        }
    }
}
