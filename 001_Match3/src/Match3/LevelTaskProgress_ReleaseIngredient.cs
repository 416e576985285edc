/*
 * Tracks a goal of releasing ingredient bees. The target is the number of chips flagged
 * HasIngredientBee at construction, and the fly-to-task UI element is cached up front. Each
 * destroyed bee model plays a released-goal effect at its cell, and the effect's callback then
 * starts a fly-after-idle process toward the task. The remaining-destroy estimate adds up the
 * per-chip cost of every chip still holding a bee.
 */
using Weldavo.Core.Extensions;

namespace Match3
{
    public class LevelTaskProgress_ReleaseIngredient : LevelTaskProgress_RequireAmountBase 
    {
        public LevelTaskProgress_ReleaseIngredient(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData data) 
            : base(gameData, data)
        {
            var amount = GetAmountValue();
            Initialize(amount);
            SetRequiredAmount(amount); // Need for SpoonHighlightChecker

            M3Core.Instance.ResourceManager.AddToCache(ChipModelIngredientBee.GetUiElementName_FlyToTask_ReleaseIngredient());
        }

        public override bool OnChipModelDestroyed(ChipModelBase model)
        {
            // Once the goal is complete, destroyed bees are not claimed, so false is returned and
            // no effect plays.
            if (IsComplete())
                return false;

            if (model is ChipModelIngredientBee)
            {
                string uiElementBefore = ChipModelIngredientBee.GetUiElementName_FlyToTask_ReleaseIngredient();
                // Runs when the effect hands back its prefab object, and the flight reuses that
                // object. The lambda captures model, so rootChip.Pos is read at that later time.
                System.Action<ReusableFxGoal> callback = new System.Action<ReusableFxGoal>((ReusableFxGoal prefabObj) => {
                    M3Core.Instance.ProcessManager.StartLogicProcess(
                        new CollectLevelTask_FlyAfterIdle_LogicProcess(this, model.rootChip.Pos, prefabObj, -1, AudioClipName.item_to_target_0.ToString()));
                });
                PlayReleasedGoalFxProcess_LogicProcess logic = new PlayReleasedGoalFxProcess_LogicProcess(uiElementBefore, model.rootChip.Pos, callback);
                
                M3Core.Instance.ProcessManager.StartLogicProcess(logic);
                M3Core.Instance.GameSounds.PlaySound(AudioClipName.item_to_target_fly);
                
                // true reports that this task consumed the destroyed model.
                return true;
            }

            return false;
        }
        
        public override TaskIconType GetTaskIconType()
        {
            return TaskIconType.RELEASE_INGRIDIENT;
        }

        /// <summary>
        /// Описание у цели
        /// </summary>
        public override string GetTaskTextDescription()
        {
            // Only the amount placeholder in the text key is filled in.
            return "LevelTaskTextDescription_RemoveOwl".Replace(Utils.Constants.SubstringToReplace_Amount, Amount.ToString());
        }
        
        
        protected override int GetAmountValue()
        {
            return M3Core.Instance.Grid.CountChipsByFunc(c => c.Properties.HasIngredientBee);
        }

        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_ReleaseIngredient();
        }

        public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
        {
            return new SpoonHighlightChecker_ReleaseIngredient(this);
        }

        public override int CalculateDestroyLeft()
        {
			int sum = 0;
			// Unlike the arrow and color tasks, every bee chip counts, with no +1 and no cap by
			// Amount: two bee chips costing 1 and 2 give 3.
			M3Core.Instance.Grid.GetChipsByFunc(a => a.Properties.HasIngredientBee).Do(chip => 
			{
				sum += CalculateDestroyLeftForChip(chip);
			});
			
			return sum;
        }
    }
}
