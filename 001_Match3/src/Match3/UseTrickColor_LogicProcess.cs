/*
 * Hits every chip of one matching colour at once. The constructor rejects negative colours. On
 * enter, it collects the cells of chips that allow the colour trick, match the colour and can be
 * hit now, and it starts one HitCell logic process per cell. It has no visual process of its own.
 */
using System;
using System.Collections.Generic;
using Match3;
using UnityEngine;
using Utils;

namespace Match3
{
    public class UseTrickColor_LogicProcess : ImmidiateProcessBase
    {
        private readonly int _color;

        private List<Cell> _affectedCells;

        /// <summary>
        /// Throws at construction, so an invalid colour never reaches the board.
        /// </summary>
        public UseTrickColor_LogicProcess(int color)
        {
            if (color < 0)
            {
                throw new Exception("Invalid argument for UseTrickColor_LogicProcess: color: " + color);
            }

            _color = color;
        }

        protected override void DoOnEnter()
        {
            _affectedCells = GetAffectedCells();

            foreach (var cell in _affectedCells)
            {
                // A fresh hit reason is created for each cell, so no reason object is shared
                // between the hit processes.
                HitReasonBase hitReason = new HitReasonTrickColor();
                HitCell_LogicProcess process = new HitCell_LogicProcess(cell, hitReason);
                M3Core.Instance.ProcessManager.StartLogicProcess(process);
            }
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess() => null;

        private List<Cell> GetAffectedCells()
        {
            var chips = M3Core.Instance.Grid.GetChipsByFunc(IsValidForTrickColor);

            var result = new List<Cell>();
            foreach (var chip in chips)
            {
                // Cells are looked up from each chip's own position, so the result lines up
                // one-to-one with the filtered chips.
                var cell = M3Core.Instance.Grid.GetCell(chip.Pos.X, chip.Pos.Y);
                result.Add(cell);
            }

            return result;
        }

        /// <summary>
        /// Order of checks: the chip's own trick eligibility, then its MatchingValue against
        /// _color, then whether it can be hit right now.
        /// </summary>
        private bool IsValidForTrickColor(Chip chip)
        {
            if (!chip.IsValidForTrickColor())
            {
                return false;
            }

            if (chip.Properties.MatchingValue != _color)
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
