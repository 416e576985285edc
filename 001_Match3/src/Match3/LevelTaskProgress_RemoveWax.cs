/*
 * Tracks a goal of clearing wax, whose amount can change both ways. Removals queue -1 and
 * creations queue +1 through immediate task-value processes, so the count follows the field. It
 * derives from the plain progress base with no required amount, and offers a petard selector but
 * no spoon highlight.
 */
namespace Match3
{
    public sealed class LevelTaskProgress_RemoveWax : LevelTaskProgressBase
    {
        public LevelTaskProgress_RemoveWax(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
        {
            var amount = GetAmountValue();
            Initialize(amount);
        }

        
        // =======================
        // EVENTS
        // =======================

        public override void OnWaxRemoved()
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new ChangeLevelTaskValue_Immidiate_LogicProcess(this, -1));
        }

        public override void OnWaxCreated()
        {
            // Growth uses the same immediate process as removal, with +1.
            M3Core.Instance.ProcessManager.StartLogicProcess(new ChangeLevelTaskValue_Immidiate_LogicProcess(this, +1));
        }


        // =======================
        // LEVEL TASK DESCRIPTION
        // =======================
        public override TaskIconType GetTaskIconType()
        {
            return TaskIconType.REMOVE_WAX;
        }
        
        public override string GetTaskTextDescription()
        {
            return "LevelTaskTextDescription_RemoveWax";
        }
        
        public override string GetTaskProgressTextOnDefeat()
        {
            // Appends a fresh count from the wax manager, not Amount, directly after the key.
            return "LeftToCollectLevelTask" + GetAmountValue();
        }
        

        // =======================
        // INTERACTIONS
        // =======================
        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_RemoveWax();
        }

        public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
        {
            return null;
        }


        // =======================
        // HELPERS
        // =======================
        protected override int GetAmountValue()
        {
            // The wax manager decides which wax counts toward the task.
            return M3Core.Instance.OnGridStableManagers.WaxManager.GetAmountForLevelTask();
        }
    }
}
