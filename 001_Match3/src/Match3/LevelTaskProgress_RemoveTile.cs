/*
 * Tracks a goal of clearing tiles. The target is the tile manager's count for the task, and each
 * tile hit lowers it by one through an immediate task-value process. A petard selector is offered,
 * but no spoon highlight.
 */
namespace Match3
{
    /// <summary>
    /// Прогресс задачи по снятию тайлов
    /// </summary>
    public sealed class LevelTaskProgress_RemoveTile : LevelTaskProgress_RequireAmountBase
    {
        public LevelTaskProgress_RemoveTile(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
        {
            var a = GetAmountValue();
            Initialize(a);
            SetRequiredAmount(a); // Нужно для подсветки ложкой
        }
        
        // =======================
        // EVENTS
        // =======================
        public override void OnTileHit()
        {
            // Each reported tile hit counts as one, and the change goes through a logic process
            // rather than being made in place.
            M3Core.Instance.ProcessManager.StartLogicProcess(new ChangeLevelTaskValue_Immidiate_LogicProcess(this, -1));
        }
        

        // =======================
        // LEVEL TASK DESCRIPTION
        // =======================
        public override TaskIconType GetTaskIconType()
        {
            return TaskIconType.REMOVE_TILE;
        }
        
        public override string GetTaskTextDescription()
        {
            return "LevelTaskTextDescription_RemoveTiles";
        }
        
        // =======================
        // INTERACTIONS
        // =======================
        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_RemoveTile();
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
            // The tile manager alone decides which tiles count toward the task.
            return M3Core.Instance.TileManager.GetTilesAmountForLevelTask();
        }
    }
}
