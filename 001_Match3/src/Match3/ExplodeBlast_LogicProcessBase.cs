/*
 * Explodes a rectangle of cells around a centre, hitting each one through a delayed hit process
 * whose delay grows ring by ring. Subclasses choose the hit reason, the group type, the base delay
 * and the visual. Cells holding a bonus chip are scheduled before the rest, and every affected
 * cell is locked against chips falling into it. A hit gets the jam addon when a stepwise walk from
 * the cell back to the centre reaches jam before any blocker. On exit the locks are removed and
 * the fall manager is flagged.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace Match3
{
    public abstract class ExplodeBlast_LogicProcessBase : LogicProcessBase
    {
        protected readonly IPoint _pos;
        private readonly int _xOffset;
        private readonly int _yOffset;
        private readonly bool _haveJamAtStart;
        private List<Cell> _affectedCells;

        protected abstract HitReasonBase GetHitReason(IPoint explodePoint, Direction? direction, HitAddons addons);

        protected virtual float ExplodeDelay { get; }
        protected virtual HitReasonType HitReasonType { get; }

        public ExplodeBlast_LogicProcessBase(IPoint pos, int xOffset, int yOffset)
        {
            _pos = pos;
            _xOffset = xOffset;
            _yOffset = yOffset;
            // Jam at the centre is captured at construction. It decides which spread-stopping rule
            // FindPathToJamRecursive applies, even if the jam changes before the process enters.
            _haveJamAtStart = M3Core.Instance.JamManager.JamExists(pos);
            SetTimer(0.2f);
        }

        protected override void DoOnEnter()
        {
            HitGroupInfo hitGroup = new HitGroupInfo(HitReasonType, _pos);
            _affectedCells = M3Core.Instance.Grid.GetCellsInRectOfCenter(_pos, _xOffset, _yOffset);

            // Cells holding bonuses are hit first
            List<Cell> cellsWithBonuses = _affectedCells
                .Where(c => c != null && c.Chip != null && c.Chip.TopModel != null && c.Chip.TopModel.GetBonusType() != 0)
                .ToList();
            // The remaining cells keep their original order; scheduling bonus cells first means
            // their hits are started before other cells with the same delay.
            List<Cell> otherCells = _affectedCells.Where(c => !cellsWithBonuses.Contains(c)).ToList();

            HitCells(cellsWithBonuses, hitGroup);
            HitCells(otherCells, hitGroup);
        }

        private void HitCells(List<Cell> cells, HitGroupInfo hitGroup)
        {
            foreach (Cell cell in cells)
            {
                M3Core.Instance.TournamentManager.AddCellToGroup(cell, ref hitGroup);
                cell.AddState(CellState.LOCK_FROM_FALL_IN_ME);

                HitAddons addons = HitAddons.None;
                // Each cell gets a fresh blockers map, so blocker marks from one cell's walk never
                // affect another's.
                if (FindPathToJamRecursive(cell.Pos, _pos, new Dictionary<IPoint, bool>()))
                {
                    addons = HitAddons.Jam;
                }

                Direction? direction = Match3Utils.GetExtendedDirectionTargetBySource(cell.Pos, _pos);
                HitReasonBase hitReason = GetHitReason(_pos, direction, addons);
                HitCell_LogicProcess process = new HitCell_LogicProcess(cell, hitReason, hitGroup);

                // Rings are counted as the larger axis offset. The centre and ring 1 both get a
                // ring delay of 0, ring 2 gets 0.15 s and ring 3 gets 0.3 s, all added to
                // ExplodeDelay.
                int ring = Mathf.Max(Mathf.Abs(_pos.X - cell.Pos.X), Mathf.Abs(_pos.Y - cell.Pos.Y));
                float ringDelay = Mathf.Max(0f, 0.15f * (ring - 1));

                M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(process, ExplodeDelay + ringDelay);
                // The highlight is started with the same delay, so it runs alongside the hit.
                M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(new HighlightCell_LogicProcess(cell, false), ExplodeDelay + ringDelay);
            }
        }

        /// <summary>
        /// Walks from atPos one step at a time toward the centre and returns true when it reaches a
        /// jam cell before a blocker. A blanket, or a top chip model that stops jam spread, marks
        /// the cell in blockersMap and ends that branch. The plain spread rule is used when the
        /// centre had jam at start, and the linked rule otherwise. Jam on the starting cell counts
        /// unless that cell is itself a blocker. Reaching the centre without jam returns false.
        /// </summary>
        private bool FindPathToJamRecursive(IPoint atPos, IPoint to, Dictionary<IPoint, bool> blockersMap)
        {
            if (M3Core.Instance.BlanketManager.BlanketExists(atPos))
            {
                blockersMap[atPos] = true;
                return false;
            }

            Cell cell = M3Core.Instance.Grid.GetCellSafe(atPos.X, atPos.Y);
            if (cell != null && cell.Chip != null && cell.Chip.TopModel != null)
            {
                bool jamStopedPropagation = _haveJamAtStart
                    ? cell.Chip.TopModel.DoStopBonusJamSpread()
                    : cell.Chip.TopModel.DoStopBonusLinkedJamSpread();

                if (jamStopedPropagation)
                {
                    blockersMap[atPos] = true;
                    return false;
                }
            }

            bool blocked;
            // A cell already marked as a blocker by an earlier branch of this walk ends the
            // branch.
            if (blockersMap.TryGetValue(atPos, out blocked) && blocked)
            {
                return false;
            }

            if (M3Core.Instance.JamManager.JamExists(atPos))
            {
                return true;
            }

            if (atPos == to)
            {
                return false;
            }

            int dy = atPos.Y - to.Y;
            int dx = atPos.X - to.X;

            // On an exact diagonal both neighbours toward the centre are tried, vertical first.
            // For example, from offset (2,2) the walk tries (2,1) and then (1,2).
            if (Mathf.Abs(dy) == Mathf.Abs(dx))
            {
                return FindPathToJamRecursive(new IPoint(atPos.X, atPos.Y - (int)Mathf.Sign(dy)), to, blockersMap)
                    || FindPathToJamRecursive(new IPoint(atPos.X - (int)Mathf.Sign(dx), atPos.Y), to, blockersMap);
            }

            // Otherwise the walk steps along the longer axis only. From offset (1,3) it moves to
            // (1,2), then to (1,1), where the diagonal rule takes over.
            if (Mathf.Abs(dy) > Mathf.Abs(dx))
            {
                return FindPathToJamRecursive(new IPoint(atPos.X, atPos.Y - (int)Mathf.Sign(dy)), to, blockersMap);
            }

            return FindPathToJamRecursive(new IPoint(atPos.X - (int)Mathf.Sign(dx), atPos.Y), to, blockersMap);
        }

        protected override void DoOnExit()
        {
            foreach (Cell cell in _affectedCells)
            {
                cell.RemoveState(CellState.LOCK_FROM_FALL_IN_ME);
            }

            // Set after all locks are cleared so the fall manager re-examines the freed cells.
            M3Core.Instance.FallManager.FallFlag = true;
        }
    }
}
