/*
 * Tracks a goal of uncovering undertile objects, counted through the tile manager's goldbar total.
 * Each destroyed undertile starts a goldbar flight from its cell to the task. CalculateDestroyLeft
 * estimates the remaining work as the summed levels of the tiles still covering undertiles.
 */
using Weldavo.Core.Extensions;

namespace Match3
{
    public sealed class LevelTaskProgress_RemoveUndertile : LevelTaskProgress_RequireAmountBase
    {
        public LevelTaskProgress_RemoveUndertile(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
        {
            var amount = GetAmountValue();
            Initialize(amount);
            SetRequiredAmount(amount); // Need for SpoonHighlightChecker
        }

        
        // =======================
        // EVENTS
        // =======================
        public override void OnUndertileDestroyed(UndertileObject obj)
        {
            // The fly element comes from the destroyed object, and its X and Y become the start
            // cell.
            string uiElementBefore = obj.GetUIElementName_FlyOnCollected();
            M3Core.Instance.ProcessManager.StartLogicProcess(new CollectLevelTaskGoldbarFly_LogicProcess(this, new IPoint(obj.X, obj.Y), uiElementBefore, -1));
        }
        
        
        // =======================
        // LEVEL TASK DESCRIPTION
        // =======================
        public override TaskIconType GetTaskIconType()
        {
            return TaskIconType.REMOVE_GOLDBAR;
        }
        
        public override string GetTaskTextDescription()
        {
            return "LevelTaskTextDescription_RemoveGoldbar";
        }
        
        
        // =======================
        // INTERACTIONS
        // =======================
        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_RemoveUndertile();
        }

        public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
        {
            return new SpoonHighlightChecker_RemoveUndertile(this);
        }
        

        // =======================
        // HELPERS
        // =======================
        /// <summary>
        /// Считает сколько элементов нужно удалить
        /// </summary>
        protected override int GetAmountValue()
        {
            int chestsOnField = M3Core.Instance.TileManager.GetGoldbarAmountForLevelTask();
            return chestsOnField;
        }
        
        public override int CalculateDestroyLeft()
        {
			int result = 0;
			// Only cells with both a tuner tile and an undertile count, and each adds that tile's
			// Level: covering tiles of levels 2 and 1 give 3. An undertile with no tile above it
			// adds nothing, and with no such cells the result is 0.
			M3Core.Instance.Grid.GetCellsByFunc(a => HasTileAboveUndertile(a)).Do(cell => 
			{
				var tile = M3Core.Instance.TileManager.GetTunerTileSafe(cell.Pos.X, cell.Pos.Y);
				result += tile.Level;
			});

			return result;
        }
        

        /// <summary>
        /// Both checks use the cell's own grid position.
        /// </summary>
        bool HasTileAboveUndertile(Cell cell)
        {
            return M3Core.Instance.TileManager.TunerTileExists(cell.Pos.X, cell.Pos.Y)
                   && M3Core.Instance.TileManager.UndertileExists(cell.Pos.X, cell.Pos.Y);
        }
    }
}
