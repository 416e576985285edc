/*
 * Tracks a goal of removing gum. The target comes from GetAmountValue, and each destroyed gum
 * model lowers it by one through an immediate task-value process. The petard selector is specific
 * to gum, and there is no spoon highlight checker.
 */
namespace Match3
{
    public sealed class LevelTaskProgress_RemoveGum : LevelTaskProgress_RequireAmountBase
    {
        public LevelTaskProgress_RemoveGum(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
        {
            var a = GetAmountValue();
            Initialize(a);
            SetRequiredAmount(a); // Нужно для подсветки ложкой
        }

        /// <summary>
        /// Отнимает от амаунта target задачи 1
        /// </summary>
        public override bool OnChipModelDestroyed(ChipModelBase model)
        {
            if (IsComplete())
                return false;
            
            // The decrement is queued, yet the method still returns false, so this task does not
            // report the gum model as claimed.
            if (model is ChipModelGum)
                M3Core.Instance.ProcessManager.StartLogicProcess(new ChangeLevelTaskValue_Immidiate_LogicProcess(this, -1));
            
            return false;
        }

        public override TaskIconType GetTaskIconType()
        {
            return TaskIconType.REMOVE_GUM;
        }

        /// <summary>
        /// Описание у цели
        /// </summary>
        public override string GetTaskTextDescription()
        {
            return "LevelTaskTextDescription_RemoveGum".Replace(Utils.Constants.SubstringToReplace_Amount, Amount.ToString());
        }


        /// <summary>
        /// Для массовых петард
        /// </summary>
        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_RemoveGum();
        }
        

        /// <summary>
        /// Для ложки
        /// </summary>
        public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
        {
            // Returning null means the spoon gets no highlight rule from this task.
            return null;
        }
    }
}
