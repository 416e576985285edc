/*
 * Clears a chip from its cell over a 0.1-second timer and registers the cell as excluded with the
 * dough manager. The cell stays locked against falls into it until exit, when the lock is lifted
 * and a fall is requested.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class DestroyChip_LogicProcess : LogicProcessBase
    {
        private readonly Cell _rootCell;
        private readonly GameObject _chipGo;

        public DestroyChip_LogicProcess(Cell rootCell)
        {
            _rootCell = rootCell;
            // The game object is captured now because DoOnEnter sets the cell's chip to null.
            _chipGo = rootCell.Chip.GameObject;
            SetTimer(0.1f);
        }

        protected override void DoOnEnter()
        {
            _rootCell.Chip = null;
            _rootCell.AddState(CellState.LOCK_FROM_FALL_IN_ME);
            M3Core.Instance.OnGridStableManagers.DoughManager.AddExcludedCell(_rootCell);
        }

        protected override void DoOnExit()
        {
            _rootCell.RemoveState(CellState.LOCK_FROM_FALL_IN_ME);
            M3Core.Instance.FallManager.FallFlag = true;
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new DestroyChip_VisualProcess(_chipGo, ProcessTimer.Duration);
        }
    }
}
