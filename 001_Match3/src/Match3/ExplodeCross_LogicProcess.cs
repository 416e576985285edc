/*
 * Fires a cross explosion from one grid point. Four sweeps run outward along the row and the
 * column, hitting each existing cell once through a hit process delayed by its distance from the
 * centre. A jam addon is carried along each sweep; it switches on at a cell with jam and off at a
 * chip or blanket that stops jam spread. Column cells are also locked against chips falling in
 * until exit, when the locks are removed and the fall manager is flagged. All hits share one hit
 * group built in the constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Match3
{
    public class ExplodeCross_LogicProcess : LogicProcessBase
    {
        private readonly IPoint _pos;
        private readonly bool _haveJamAtStart;
        private readonly ChipColor _color;
        private List<Cell> _affectedCells;
        private List<Cell> _affectedCells_vert;
        private HitGroupInfo _hitGroup;

        public ExplodeCross_LogicProcess(IPoint pos, ChipColor color)
        {
            _pos = pos;
            _haveJamAtStart = M3Core.Instance.JamManager.JamExists(pos);
            _color = color;
            _hitGroup = new HitGroupInfo(HitReasonType.CrossExplosion, _pos);
            SetTimer(0.6f);
        }

        protected override void DoOnEnter()
        {
            _affectedCells = new List<Cell>();
            _affectedCells_vert = new List<Cell>();

            // The left sweep runs first, so it claims the centre cell. Later sweeps skip the
            // centre through _affectedCells, which is why the centre is never locked as a vertical
            // cell.
            HitLeft();
            HitTop();
            HitRight();
            HitBottom();
        }

        private void HitLeft()
        {
            HitAddons addons = _haveJamAtStart ? HitAddons.Jam : HitAddons.None;
            // The loop always runs the full grid width, so the sweep reaches the edge; offsets for
            // which GetCellSafe gives no cell are skipped.
            for (int x = 0; x < M3Core.Instance.Grid.Width; x++)
            {
                addons = ConfigureAddonsAndHit(-x, 0, addons);
            }
        }

        private void HitTop()
        {
            HitAddons addons = _haveJamAtStart ? HitAddons.Jam : HitAddons.None;
            for (int y = 0; y < M3Core.Instance.Grid.Height; y++)
            {
                addons = ConfigureAddonsAndHit(0, -y, addons, true);
            }
        }

        private void HitRight()
        {
            HitAddons addons = _haveJamAtStart ? HitAddons.Jam : HitAddons.None;
            for (int x = 0; x < M3Core.Instance.Grid.Width; x++)
            {
                addons = ConfigureAddonsAndHit(x, 0, addons);
            }
        }

        private void HitBottom()
        {
            HitAddons addons = _haveJamAtStart ? HitAddons.Jam : HitAddons.None;
            for (int y = 0; y < M3Core.Instance.Grid.Height; y++)
            {
                addons = ConfigureAddonsAndHit(0, y, addons, true);
            }
        }

        private HitAddons ConfigureAddonsAndHit(int dx, int dy, HitAddons addons, bool isVertical = false)
        {
            Cell cell = M3Core.Instance.Grid.GetCellSafe(_pos.X + dx, _pos.Y + dy);
            // A cell that is missing or already hit leaves the carried addons unchanged for the
            // next step of the sweep.
            if (cell != null && !_affectedCells.Contains(cell))
            {
                addons = GetAddons(cell, addons);
                Hit(cell, addons, isVertical);
                _affectedCells.Add(cell);
                if (isVertical)
                {
                    _affectedCells_vert.Add(cell);
                }
                
            }
            return addons;
        }

        /// <summary>
        /// A cell with no chip or top model keeps the carried addon as is, even under a blanket or
        /// with jam. The addon is cleared by a top model that stops spread (the plain rule if the
        /// centre had jam at start, the linked rule otherwise) or by a blanket. Otherwise jam on
        /// the cell sets it, and it stays set until the next blocker. Example: with no jam at the
        /// centre, jam at offset 2 and a blocker at 4, offsets 2 and 3 are hit with Jam and 4
        /// onward without.
        /// </summary>
        private HitAddons GetAddons(Cell cell, HitAddons addons)
        {
            if (cell.Chip != null && cell.Chip.TopModel != null)
            {
                bool jamStopedPropagation = false;
                if (_haveJamAtStart)
                {
                    if (cell.Chip.TopModel.DoStopBonusJamSpread() || M3Core.Instance.BlanketManager.BlanketExists(cell.Pos))
                    {
                        jamStopedPropagation = true;
                    }
                }
                else
                {
                    if (cell.Chip.TopModel.DoStopBonusLinkedJamSpread() || M3Core.Instance.BlanketManager.BlanketExists(cell.Pos))
                    {
                        jamStopedPropagation = true;
                    }
                }

                if (!jamStopedPropagation)
                {
                    if (M3Core.Instance.JamManager.JamExists(cell.Pos))
                    {
                        addons = HitAddons.Jam;
                    }
                }
                else
                {
                    addons = HitAddons.None;
                }
            }
            return addons;
        }

        private void Hit(Cell cell, HitAddons addons, bool isVertical)
        {
            M3Core.Instance.TournamentManager.AddCellToGroup(cell, ref _hitGroup);

            Direction? direction = Match3Utils.GetExtendedDirectionTargetBySource(cell.Pos, _pos);
            float dist = IPoint.Distance(cell.Pos, _pos);

            HitReasonCrossExplosion hitReason = new HitReasonCrossExplosion(_pos, direction, addons);
            // 0.06 s per unit of distance, so a cell four cells along the row is hit 0.24 s after
            // entry.
            float delay = dist * 0.06f;
            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(new HitCell_LogicProcess(cell, hitReason, _hitGroup), delay);
            
            // Only column cells are locked, matching the _affectedCells_vert list that DoOnExit
            // unlocks.
            if(isVertical)
            {
                cell.AddState(CellState.LOCK_FROM_FALL_IN_ME);
            }
        }

        protected override void DoOnExit()
        {
            foreach(var cell in _affectedCells_vert)
            {
                cell.RemoveState(CellState.LOCK_FROM_FALL_IN_ME);
            }
            
            M3Core.Instance.FallManager.FallFlag = true;
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new ExplodeCross_VisualProcess(_pos, _color, ProcessTimer.Duration);
        }
    }
}
