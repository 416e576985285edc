/*
 * Tracks a group of cells hit together for one HitReasonType at a point, and records what those
 * hits destroyed. Cells are added with AddCell, and CellHitted removes each one as it is hit, so
 * Count() falls as hits are processed.
 */
using System;
using System.Collections.Generic;

namespace Match3
{
    public class HitGroupInfo
    {
        public readonly HitReasonType Type;
        public readonly IPoint pos;
        public bool CollectEffectShowed;
        public List<Cell> cells = new List<Cell>();
        public List<Type> destroyedChipsTypes = new List<Type>();
        public List<ChipColor> destroyedChipsColors = new List<ChipColor>();
        
        public HitGroupInfo(HitReasonType type, IPoint pos)
        {
            Type = type;
            this.pos = pos;
        }

        public void AddCell(Cell cell)
        {
            cells.Add(cell);
        }

        public bool Contains(Cell cell)
        {
            return cells.Contains(cell);
        }

        public int Count()
        {
            return cells.Count;
        }

        /// <summary>
        /// The cell is removed whether or not it was destroyed. Its top model's type and colour are
        /// recorded only when it was destroyed and a chip with a top model is still present.
        /// </summary>
        public void CellHitted(Cell cell, bool isDestroyed)
        {
            cells.Remove(cell);

            if (isDestroyed && cell.Chip != null && cell.Chip.TopModel != null)
            {
                destroyedChipsTypes.Add(cell.Chip.TopModel.GetType());
                destroyedChipsColors.Add(cell.Chip.TopModel.GetColor());
            }
        }
    }
}
