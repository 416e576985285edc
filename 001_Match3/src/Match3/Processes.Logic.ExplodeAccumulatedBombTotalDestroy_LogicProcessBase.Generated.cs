/*
 * Hits every cell that has no blanket, fanning out from _pos1. Each cell is locked against falls
 * and gets a HitCell_LogicProcess delayed by its Chebyshev distance from _pos1. The timer covers
 * the start delay plus the farthest cell's delay, and exit unlocks the cells and requests a fall.
 */
#nullable enable

using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class ExplodeAccumulatedBombTotalDestroy_LogicProcessBase : LogicProcessBase
    {
        private readonly IPoint _pos1;
        private readonly IPoint _pos2;
        private List<Cell> _affectedCells;
        private readonly float startDelay = 1f;

        public ExplodeAccumulatedBombTotalDestroy_LogicProcessBase(IPoint pos1, IPoint pos2)
        {
            _pos1 = pos1;
            _pos2 = pos2;
            // Cells are chosen once, at construction, so the timer and the scheduled hits cover
            // the same set.
            _affectedCells = M3Core.Instance.Grid.GetCellsByFunc(cell => !M3Core.Instance.BlanketManager.BlanketExists(cell.Pos));

            int maxDistance = 0;
            foreach (Cell cell in _affectedCells)
            {
                int distance = Mathf.Max(Mathf.Abs(_pos1.X - cell.Pos.X), Mathf.Abs(_pos1.Y - cell.Pos.Y));
                maxDistance = Mathf.Max(maxDistance, distance);
            }
            // Example: if the farthest cell is 5 steps away, the extra delay is 0.15 * 4 = 0.6 s
            // and the timer is 1 + 0.6 = 1.6 s. Distances of 0 or 1 give no extra delay.
            float maxDelay = Mathf.Max(0f, 0.15f * (maxDistance - 1));
            SetTimer(startDelay + maxDelay);
        }

        protected override void DoOnEnter()
        {
            HitGroupInfo hitGroup = new HitGroupInfo(HitReasonType.AccumulatedBombExplosion, _pos1);
            HitAddons addons = HitAddons.None;
            // Jam at _pos1 decides the addon, and that addon applies to every hit in the group.
            if (M3Core.Instance.JamManager.JamExists(_pos1))
            {
                addons = HitAddons.Jam;
            }

            foreach (Cell cell in _affectedCells)
            {
                M3Core.Instance.TournamentManager.AddCellToGroup(cell, ref hitGroup);
                cell.AddState(CellState.LOCK_FROM_FALL_IN_ME);
                Direction? direction = Match3Utils.GetExtendedDirectionTargetBySource(cell.Pos, _pos1);
                HitReasonAccumulatedBombExplosion hitReason = new HitReasonAccumulatedBombExplosion(addons, true, direction);
                HitCell_LogicProcess hitProcess = new HitCell_LogicProcess(cell, hitReason, hitGroup);
                int distance = Mathf.Max(Mathf.Abs(_pos1.X - cell.Pos.X), Mathf.Abs(_pos1.Y - cell.Pos.Y));
                float delay = Mathf.Max(0f, 0.15f * (distance - 1));
                M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(hitProcess, startDelay + delay);
            }

            M3Core.Instance.OnGridStableManagers.OnAccumulatedBombUsed();
        }

        protected override void DoOnExit()
        {
            foreach (Cell cell in _affectedCells)
            {
                cell.RemoveState(CellState.LOCK_FROM_FALL_IN_ME);
            }
            M3Core.Instance.FallManager.FallFlag = true;
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // The visual runs a fixed 2.1 seconds of frames, independent of the logic timer.
            return new ExplodeAccumulatedBombTotalDestroy_VisualProcess(_pos1, _pos2, FrameManager.TimeToFrames(2.1f));
        }
    }
}
