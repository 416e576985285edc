/*
 * Hits every chip on the board that allows the purge trick and can be hit right now, starting one
 * HitCell logic process per matching cell. The process has no visual of its own, and all of its
 * work happens on enter.
 */
using System.Collections.Generic;

namespace Match3
{
    public class UseTrickPurge_LogicProcess : ImmidiateProcessBase
    {
        private List<Cell> _affectedCells;

        public UseTrickPurge_LogicProcess()
        {
        }

        protected override void DoOnEnter()
        {
            _affectedCells = GetAffectedCells();

            foreach (var affectedCell in _affectedCells)
            {
                // Null entries are skipped, so a chip whose position yields no cell simply gets no
                // hit.
                if (affectedCell == null)
                {
                    continue;
                }

                // Each cell gets its own hit reason instance.
                HitReasonBase hitReason = new HitReasonTrickPurge();
                HitCell_LogicProcess process = new HitCell_LogicProcess(affectedCell, hitReason);
                M3Core.Instance.ProcessManager.StartLogicProcess(process);
            }
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess() => null;

        /// <summary>
        /// Builds the cell list from the positions of the filtered chips, one cell per chip, in the
        /// order the grid returns them.
        /// </summary>
        private List<Cell> GetAffectedCells()
        {
            var chips = M3Core.Instance.Grid.GetChipsByFunc(IsValidForTrickPurge);

            var result = new List<Cell>();
            foreach (var chip in chips)
            {
                var cell = M3Core.Instance.Grid.GetCell(chip.Pos.X, chip.Pos.Y);
                result.Add(cell);
            }

            return result;
        }

        /// <summary>
        /// Both the chip's own purge eligibility and its current hittability must hold before it is
        /// accepted.
        /// </summary>
        private bool IsValidForTrickPurge(Chip chip)
        {
            if (!chip.IsValidForTrickPurge())
            {
                return false;
            }

            if (!chip.CanBeHittedNow())
            {
                return false;
            }

            return true;
        }
    }
}
