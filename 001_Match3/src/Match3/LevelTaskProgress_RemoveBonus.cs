/*
 * Tracks a goal of destroying bonus chips of one configured BonusType, or any blast, bomb or cross
 * bonus when the type is NONE. A counted bonus lowers the goal straight away through a task-value
 * process, with no flying effect. The type also picks the HUD icon, supplies the bonus name in the
 * description and is passed to the petard selector.
 */
using UI;

namespace Match3
{
    /// <summary>
    /// Прогресс задачи по уничтожению бонуса
    /// </summary>
    public sealed class LevelTaskProgress_RemoveBonus : LevelTaskProgress_RequireAmountBase
    {
        /// <summary>
        /// The bonus kind this task counts. NONE selects the "any" icon and the blast/bomb/cross
        /// set.
        /// </summary>
        public readonly BonusType BonusType;
        
        public LevelTaskProgress_RemoveBonus(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
        {
            var a = GetAmountValue();
            Initialize(a);
            SetRequiredAmount(a); // Нужно для подсветки ложкой
            BonusType = taskData.BonusType;
        }


        /// <summary>
        /// Отнимает от амаунта target задачи 1
        /// </summary>
        public override bool OnChipModelDestroyed(ChipModelBase model)
        {
            if (IsComplete())
                return false;

            if (model is ChipModelBonusBase bonus)
            {
                // An exact type match counts. When the task type is NONE, this result is replaced
                // below, so only blast, bomb and cross count there, and lightning and accumulated
                // bomb do not.
                var success = bonus.BonusType == BonusType;
                
                // Любой бонус (не банку пирога)
                if (BonusType == BonusType.NONE)
                {
                    success = bonus.BonusType == BonusType.BLAST ||
                              bonus.BonusType == BonusType.BOMB ||
                              bonus.BonusType == BonusType.CROSS;
                }
                
                if (success)
                {
                    // The -1 is applied through an immediate process rather than after a flight,
                    // and true claims the model.
                    M3Core.Instance.ProcessManager.StartLogicProcess(new ChangeLevelTaskValue_Immidiate_LogicProcess(this, -1));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Для главного HUDа
        /// </summary>
        public override TaskIconType GetTaskIconType()
        {
            return GetRemoveBonusIcon(BonusType);
        }


        /// <summary>
        /// Описание у цели
        /// </summary>
        public override string GetTaskTextDescription()
        {
            var str = "LevelTaskTextDescription_RemoveBonus".Replace(Utils.Constants.SubstringToReplace_Amount, Amount.ToString());
            var mark = UIHelper.GetMatch3BonusName(GameData, BonusType);
            // Two placeholders are filled in turn: the amount first, then the bonus name looked up
            // through UIHelper with the current game data.
            return str.Replace(Utils.Constants.SubstringToReplace_BonusName, mark);
        }


        /// <summary>
        /// Для массовых петард
        /// </summary>
        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_RemoveBonus(BonusType);
        }


        /// <summary>
        /// Для ложки
        /// </summary>
        public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
        {
            return new SpoonHighlightChecker_RemoveBonus(this);
        }


        // =======================
        // HELPERS
        // =======================
        TaskIconType GetRemoveBonusIcon(BonusType bonusType)
        {
            // Maps six bonus types to icons. Any other value throws, so GetTaskIconType fails for
            // a task set up with such a type.
            switch(bonusType)
            {
                case BonusType.BLAST: return TaskIconType.REMOVE_BONUS_BLAST;
                case BonusType.CROSS: return TaskIconType.REMOVE_BONUS_CROSS;
                case BonusType.LIGHTNING: return TaskIconType.REMOVE_BONUS_LIGHTNING;
                case BonusType.NONE: return TaskIconType.REMOVE_BONUS_ANY;
                case BonusType.BOMB: return TaskIconType.REMOVE_BONUS_BOMB;
                case BonusType.ACCUMULATED_BOMB: return TaskIconType.REMOVE_BONUS_ACCUMULATED_BOMB;
            }

            throw new System.Exception("Uknown bonusType: " + bonusType);
        }
    }
}
