/*
 * Detonates a trick bomb at a grid position over 0.2 s. On enter it takes the cells that
 * GetCellsInRectOfCenter returns around the position with arguments 1 and 1, locks each against
 * chips falling in, and schedules a hit on each with a 0.02 s delay. On exit it removes the locks
 * and raises the fall flag, and its visual is an ExplodeBlast_VisualProcess at the position.
 */
using System.Collections.Generic;
using Utils;
using UnityEngine;

namespace Match3
{
    public class UseTrickBomb_LogicProcess : LogicProcessBase
    {
        private readonly IPoint _pos;
        /// <summary>
        /// Set in DoOnEnter and reused in DoOnExit, so exactly the locks that were added get
        /// removed.
        /// </summary>
        private List<Cell> _affectedCells;

        public UseTrickBomb_LogicProcess(IPoint pos)
        {
            _pos = pos;
            SetTimer(0.2f);
        }

        protected override void DoOnEnter()
        {
            _affectedCells = M3Core.Instance.Grid.GetCellsInRectOfCenter(_pos, 1, 1);
            foreach (var affectedCell in _affectedCells)
            {
                affectedCell.AddState(CellState.LOCK_FROM_FALL_IN_ME);
                
                // Each cell gets its own hit reason, carrying the bomb's center position.
                var reason = new HitReasonTrickBomb(_pos);
                var hitProcess = new HitCell_LogicProcess(affectedCell, reason);
                M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(hitProcess, 0.02f);
            }
        }

        protected override void DoOnExit()
        {
            foreach (var affectedCell in _affectedCells)
                affectedCell.RemoveState(CellState.LOCK_FROM_FALL_IN_ME);
  
            M3Core.Instance.FallManager.FallFlag = true;
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new ExplodeBlast_VisualProcess(_pos, ProcessTimer.Duration);
        }
    }

    /// <summary>
    /// Plays the cached blast effect at the cell's world position on enter and does nothing
    /// afterwards.
    /// </summary>
    public class UseTrickBomb_VisualProcess : VisualProcessBase
    {
        private readonly Vector3 _pos;

        public UseTrickBomb_VisualProcess(IPoint pos, int duration) : base(duration)
        {
            _pos = Match3Utils.GridToWorld(pos.X, pos.Y, 0);
        }

        protected override void DoOnEnter()
        {
            var fx = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_ExplodeBlast");
            fx.transform.position = _pos;
            fx.GetComponent<ReusableFxTimed>().Play(1);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
