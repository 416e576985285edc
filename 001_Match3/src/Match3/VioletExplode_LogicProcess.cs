/*
 * Resolves a violet match as an explosion whose area depends on the match shape. On enter, it
 * computes the affected cells, locks each one against falling out of it, and queues a HitCell
 * process for each. On exit, it releases those locks and raises the fall manager's flag so the
 * board can settle. _affectedCells connects the two phases, so exactly the cells that were locked
 * get unlocked. If every matched chip carries a blocker, only the matched cells themselves are
 * hit.
 */
using System.Collections.Generic;
using System.Linq;
using Utils;

namespace Match3
{
    // klass is a timer
    public class VioletExplode_LogicProcess : LogicProcessBase
    {
        private readonly MatchInfo _matchInfo;

        private List<Cell> _affectedCells;

        /// <summary>
        /// The timer is set from Constants.ExplodePrepaireTiming at construction, before the
        /// process is entered.
        /// </summary>
        public VioletExplode_LogicProcess(MatchInfo matchInfo)
        {
            _matchInfo = matchInfo;
            var timing = Constants.ExplodePrepaireTiming;
            SetTimer(timing);
        }

        protected override void DoOnEnter()
        {
            _affectedCells = GetAffectedCellsByMatchInfo(_matchInfo);

            foreach (Cell _cell in _affectedCells)
            {
                if (_cell == null)
                {
                    continue;
                }
                
                // The lock is held until DoOnExit, which keeps chips from falling out of these
                // cells while the hits are pending.
                _cell.AddState(CellState.LOCK_FROM_FALL_FROM_ME);
                HitReasonBase hitReason = new HitReasonVioletExplosion(_matchInfo);
                HitCell_LogicProcess process = new HitCell_LogicProcess(_cell, hitReason);
                AddSuccessiveProcess(process);
            }
        }

        protected override void DoOnExit()
        {
            foreach (Cell _cell in _affectedCells)
            {
                if (_cell == null)
                {
                    continue;
                }
                
                _cell.RemoveState(CellState.LOCK_FROM_FALL_FROM_ME);
            }
            
            // Set only after every lock is removed, so falling starts with all affected cells free
            // again.
            M3Core.Instance.FallManager.FallFlag = true;
        }

        protected override VisualProcessBase CreateVisualProcess() => null;

        private List<Cell> GetAffectedCellsByMatchInfo(MatchInfo matchInfo)
        {
            var cells = matchInfo.Points.Select(p => M3Core.Instance.Grid.GetCell(p.X, p.Y)).ToList();
            // The check reads c.Chip on each matched cell, so it assumes every matched point has a
            // cell holding a chip.
            if (cells.All(c => c.Chip.HasAnyBlocker())) //очень грубое допущение... если в мачт4, например, одна из клеточек стояла на фулл-блокере, то она вообще не отработает.
            {
                return cells;
            }
            
            switch (matchInfo.Type)
            {
                case MatchType.Match3:
                    return GetMatch3ExplosionAffectedCells(matchInfo);
                case MatchType.Match4:
                    return GetMatch4ExplosionAffectedCells(matchInfo);
                case MatchType.MatchCross:
                    return GetMatchCrossExplosionAffectedCells(matchInfo);
                case MatchType.Match5l:
                    return GetMatch5LineExplosionAffectedCells();
                default:
                    // An unrecognised match type throws instead of silently hitting nothing.
                    throw new System.Exception("Unknown Match type: " + matchInfo.Type);
            }
        }

        /// <summary>
        /// Clears every column and every row that the match touches. Rows are filtered against
        /// cells already added, so intersections are not hit twice. Example: points (2,1), (2,2),
        /// (2,3), (1,3) and (3,3) give columns 2, 1 and 3 and rows 1, 2 and 3, meaning three full
        /// columns plus the row cells outside them.
        /// </summary>
        private List<Cell> GetMatchCrossExplosionAffectedCells(MatchInfo matchInfo)
        {
            var affectedCells = new List<Cell>();

            var usedCols = new List<int>();
            var usedRows = new List<int>();

            foreach (var point in matchInfo.Points)
            {
                if (!usedCols.Contains(point.X))
                    usedCols.Add(point.X);
                if (!usedRows.Contains(point.Y))
                    usedRows.Add(point.Y);
            }

            foreach (var col in usedCols)
            {
                affectedCells.AddRange(M3Core.Instance.Grid.GetCellsOfX(col));
            }

            foreach (var row in usedRows)
            {
                affectedCells.AddRange(M3Core.Instance.Grid.GetCellsOfY(row).Where(c => !affectedCells.Contains(c)).ToList());
            }

            return affectedCells;
        }


        private List<Cell> GetMatch3ExplosionAffectedCells(MatchInfo matchInfo)
        {
            var affectedCells = new List<Cell>();
            // A shared X on the first two points means the match runs along Y.
            var isMatch3X = matchInfo.Points[0].X == matchInfo.Points[1].X;

            // center
            foreach (var point in matchInfo.Points)
            {
                // Example: a match at (4,2), (4,3) and (4,4) along Y adds each point and its X-1
                // and X+1 neighbours, for a 3x3 block of nine entries. Entries from GetCellSafe
                // can be null near the border, and the enter and exit loops skip those.
                affectedCells.Add(M3Core.Instance.Grid.GetCellSafe(point.X, point.Y));

                if (isMatch3X)
                {
                    affectedCells.Add(M3Core.Instance.Grid.GetCellSafe(point.X - 1, point.Y));
                    affectedCells.Add(M3Core.Instance.Grid.GetCellSafe(point.X + 1, point.Y));
                }
                else
                {
                    affectedCells.Add(M3Core.Instance.Grid.GetCellSafe(point.X, point.Y - 1));
                    affectedCells.Add(M3Core.Instance.Grid.GetCellSafe(point.X, point.Y + 1));
                }
            }

            return affectedCells;
        }

        private List<Cell> GetMatch4ExplosionAffectedCells(MatchInfo matchInfo)
        {
            var affectedCells = new List<Cell>();
            // When the first two points share X, the whole row through each point is cleared;
            // otherwise the whole column through each point is. Each line therefore runs across
            // the match. Example: a match at X=2 with Y from 1 to 4 clears rows 1 through 4.
            var isMatch4X = matchInfo.Points[0].X == matchInfo.Points[1].X;

            foreach (var point in matchInfo.Points)
            {
                if (isMatch4X)
                {
                    var lineCells = M3Core.Instance.Grid.GetCellsOfY(point.Y);
                    affectedCells.AddRange(lineCells);
                }
                else
                {
                    var lineCells = M3Core.Instance.Grid.GetCellsOfX(point.X);
                    affectedCells.AddRange(lineCells);
                }
            }

            return affectedCells;
        }

        /// <summary>
        /// A five-in-a-line match hits every existing cell on the grid.
        /// </summary>
        private List<Cell> GetMatch5LineExplosionAffectedCells()
        {
            return M3Core.Instance.Grid.GetAllExistingCells();
        }
    }
}
