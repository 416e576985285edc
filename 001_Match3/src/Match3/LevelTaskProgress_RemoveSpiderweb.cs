/*
 * Tracks a goal of clearing simple and metal spider webs, whose count can grow during play. It
 * derives from the plain progress base, so no required amount is set for a spoon checker.
 * Destroyed webs lower the count through an immediate task-value process. Newly created webs raise
 * Amount directly and refresh the main UI.
 */
namespace Match3
{
    public sealed class LevelTaskProgress_RemoveSpiderweb : LevelTaskProgressBase
    {
        public LevelTaskProgress_RemoveSpiderweb(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
        {
            var amount = GetAmountValue();
            Initialize(amount);
        }
        
        
        // =======================
        // EVENTS
        // =======================
        public override bool OnChipModelDestroyed(ChipModelBase model)
        {
            if (IsComplete())
                return false;
            
            // Both web kinds count the same, one each.
            if (model is ChipModelSimpleSpiderWeb || model is ChipModelMetalSpiderWeb)
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new ChangeLevelTaskValue_Immidiate_LogicProcess(this, -1));
                return true;
            }
            
            return false;
        }

        public override void OnSpiderWebCreated()
        {
            // Raised in place rather than through a logic process, so the HUD is updated here at
            // once.
            Amount++;
            UiManager.GetUI<Match3MainUI>().UpdateTaskProgress(this, true);
        }
        

        // =======================
        // LEVEL TASK DESCRIPTION
        // =======================
        public override TaskIconType GetTaskIconType()
        {
            return TaskIconType.REMOVE_SPIDERWEB;
        }
        
        public override string GetTaskTextDescription()
        {
            return "LevelTaskTextDescription_RemoveSpiderweb";
        }
        
        public override string GetTaskProgressTextOnDefeat()
        {
            // Appends a fresh count from the web managers, not Amount, directly after the key.
            return "LeftToCollectLevelTask" + GetAmountValue();
        }
        

        // =======================
        // INTERACTIONS
        // =======================

        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_RemoveSpiderweb();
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
            // The total is the sum of what each web manager reports for the task, so 3 simple and
            // 2 metal webs give 5.
            var amountSimple = M3Core.Instance.OnGridStableManagers.SimpleSpiderWebManager.GetAmountForLevelTask();
            var amountMetal = M3Core.Instance.OnGridStableManagers.MetalSpiderWebManager.GetAmountForLevelTask();
            return amountSimple + amountMetal;
        }
    }
}
