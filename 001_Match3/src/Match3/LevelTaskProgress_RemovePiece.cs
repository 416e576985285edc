/*
 * Tracks a goal of removing plain pieces. While the goal is open, each destroyed model that
 * reports itself valid is claimed, and a fly process carries its UI element from the chip's cell
 * to the task. Unlike the color task, it plays no released-goal effect first and no sound, and it
 * offers a petard selector but no spoon highlight.
 */
namespace Match3
{
    public sealed class LevelTaskProgress_RemovePiece : LevelTaskProgress_RequireAmountBase
    {
        public LevelTaskProgress_RemovePiece(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
        {
            var a = GetAmountValue();
            Initialize(a);
            SetRequiredAmount(a); // Need for SpoonHighlightChecker
        }

        
        // =======================
        // LEVEL TASK DESCRIPTION
        // =======================
        public override TaskIconType GetTaskIconType()
        {
            return TaskIconType.REMOVE_PIECE;
        }

        /// <summary>
        /// Описание у цели
        /// </summary>
        public override string GetTaskTextDescription()
        {
            return "LevelTaskTextDescription_RemovePiece".Replace(Utils.Constants.SubstringToReplace_Amount, Amount.ToString());
        }
        
        
        // =======================
        // EVENTS
        // =======================
        public override bool OnChipModelDestroyed(ChipModelBase model)
        {
            if (IsComplete())
                return false;
            
            if (model.IsValidForLevelTask_RemovePiece())
            {
                // The fly element comes from the model, so each piece kind supplies its own
                // visual.
                string uiElementBefore = model.GetUiElementName_FlyToTask_RemovePiece();

                // Started at once from the chip's position, with -1 as the amount argument.
                M3Core.Instance.ProcessManager.StartLogicProcess(new CollectLevelTask_Fly_LogicProcess(this, model.rootChip.Pos, uiElementBefore, -1));
                
                return true;
            }

            return false;
        }
        
        
        // =======================
        // INTERACTIONS
        // =======================

        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_RemovePiece();
        }

        public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
        {
            return null;
        }
    }
}
