/*
 * Decides whether a single remaining task goal can be pointed at on the board. CanHighlight needs
 * the subclass condition, an Amount of exactly 1, and a cell from the first filter, in list order,
 * that finds one.
 */
namespace Match3
{
    public abstract class SpoonHighlightCheckerBase : TargetChipSelectorBase
    {
        protected LevelTaskProgressBase task;

        public SpoonHighlightCheckerBase(LevelTaskProgressBase task)
        {
            this.task = task;
            // Runs the subclass GetFiltersForTask before derived constructor bodies, so derived
            // fields are still unset here; the filters read them only when invoked.
            Initialize();
        }

        protected virtual bool CanHighlightByTaskSpecificCondition()
        {
            return true;
        }

        public bool CanHighlight()
        {
            if (CanHighlightByTaskSpecificCondition() == false)
                return false;

            if (task.Amount != 1)
                return false;

            return GetTargetCell() != null;
        }

        protected Cell GetTargetCell()
        {
            if (_filters == null)
                return null;

            foreach (var filter in _filters)
            {
                var cell = filter.GetTarget(null);
                if (cell != null && cell.Chip.States.Freezed.Exists() == false)
                    return M3Core.Instance.Grid.GetCell(cell.Pos.X, cell.Pos.Y);
            }


            return null;
        }
    }
}
