/*
 * Two timed processes that hold a state for a given duration. One adds a cell state to every
 * listed cell; the other adds one of a chip's dynamic states. Both add the state on enter, remove
 * it on exit and then raise the fall flag, so falling is checked again once the hold ends. Neither
 * has a visual step.
 */
using System.Collections.Generic;

namespace Match3
{
    public class SetCellStateProcess : LogicProcessBase
    {
        private readonly List<Cell> cells;
        private readonly CellState cellState;

        public SetCellStateProcess(List<Cell> cells, CellState cellState, float duration)
        {
            this.cells = cells;
            this.cellState = cellState;

            SetTimer(duration);
        }

        protected override void DoOnEnter()
        {
            foreach (var cell in cells)
                cell.AddState(cellState);
        }

        protected override void DoOnExit()
        {
            foreach (var cell in cells)
                cell.RemoveState(cellState);

            // The fall flag is raised after the states are removed, so the fall pass sees the
            // cells already released.
            M3Core.Instance.FallManager.FallFlag = true;
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return null;
        }
    }

    public class SetChipStateProcess : LogicProcessBase
    {
        private readonly ChipDynamicState _chipStateObject;

        public SetChipStateProcess(Chip chip, ChipState chipState, float duration)
        {
            // The state object is resolved when the process is built, so enter and exit act on the
            // same object.
            _chipStateObject = chip.States.GetStateObjectByType(chipState);

            SetTimer(duration);
        }

        protected override void DoOnEnter()
        {
            _chipStateObject.Add();
        }

        protected override void DoOnExit()
        {
            _chipStateObject.Remove();

            M3Core.Instance.FallManager.FallFlag = true;
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return null;
        }
    }
}
