/*
 * Hits every existing grid cell with a clock-explosion hit reason, staggered by each cell's
 * distance from the explosion point. DoOnEnter locks all those cells against chips falling in or
 * out. DoOnExit removes the locks and flags the fall manager.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Match3
{
    public class ClockExplosion_LogicProcess : LogicProcessBase
    {
        private IPoint _pos;
        private List<Cell> _affectedCells;

        public ClockExplosion_LogicProcess(IPoint pos)
        {
            _pos = pos;
            // The timer is Constants.ExplodePrepaireTiming plus one second, and the fall locks
            // added in DoOnEnter stay on until DoOnExit.
            float timer = Constants.ExplodePrepaireTiming + 1f;
            SetTimer(timer);
        }
        
        protected override void DoOnEnter()
        {
            _affectedCells = M3Core.Instance.Grid.GetAllExistingCells();
            foreach (var cell in _affectedCells)
            {
                cell.AddState(CellState.LOCK_FROM_FALL_FROM_ME);
                cell.AddState(CellState.LOCK_FROM_FALL_IN_ME);
                // Delay is 0.06 s per unit of distance, so a cell 5 units away is hit 0.3 s after
                // entry.
                float delay = IPoint.Distance(cell.Pos,_pos)*0.06f;
                var hitReason = new HitReasonClockExplosion();
                HitCell_LogicProcess process = new HitCell_LogicProcess(cell, hitReason, null);
                M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(process, delay);
            }
        }
        
        protected override void DoOnExit()
        {
            foreach (var cell in _affectedCells)
            {
                cell.RemoveState(CellState.LOCK_FROM_FALL_FROM_ME);
                cell.RemoveState(CellState.LOCK_FROM_FALL_IN_ME);
            }
            
            // Raised only after every lock is cleared, signalling the fall manager that chips may
            // move again.
            M3Core.Instance.FallManager.FallFlag = true;
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return null;
        }
    }
}
