/*
 * Fires beams from a bomb cell to every hittable chip of one color. Targets are found at
 * construction and fix the timer. On entry they are shuffled, the bomb cell and target cells are
 * locked against falls, targets are frozen for the whole duration, and one beam process per target
 * is started, 0.05 s apart. Only the last beam carries the caller's end process, which is started
 * at once when there are no targets.
 */
#nullable enable

using System.Collections.Generic;
using Weldavo.Core.Extensions;

namespace Match3
{
    public class ExplodeAccumulatedBomb_LogicProcess : LogicProcessBase
    {
        private readonly Cell _main;
        private readonly ChipColor _color;
        private readonly HitAddons _addons;
        private readonly IPoint _pos;
        private float _fullDuration;
        private List<Chip> _targetChips;
        private LogicProcessBase _proc_OnEnd;

        public ExplodeAccumulatedBomb_LogicProcess(IPoint pos, ChipColor color, HitAddons addons, LogicProcessBase proc_OnEnd)
        {
            _color = color;
            _main = M3Core.Instance.Grid.GetCell(pos.X, pos.Y);
            _addons = addons;
            _pos = pos;
            _proc_OnEnd = proc_OnEnd;
            _targetChips = GetChipsOfColorThatCanBeHittedNow(color);
            // Example: with first fall timing F and 10 targets, the duration is 0.5 + F + 0.1 +
            // 0.05 * 10 = 1.1 + F. The last beam starts at F + 0.45, inside that span.
            _fullDuration = 0.5f + Utils.Constants.Instance.FallTimingByContiniousFallsCount[0] + 0.1f + 0.05f * _targetChips.Count;
            SetTimer(_fullDuration);
        }

        protected override void DoOnEnter()
        {
            DestroyChips();
            M3Core.Instance.OnGridStableManagers.OnAccumulatedBombUsed();
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.lollipop_launch);
        }

        protected override void DoOnExit()
        {
            // The fall is requested only at exit, after the timer that spans all scheduled beams.
            M3Core.Instance.FallManager.FallFlag = true;
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.diamond_launch);
        }

        private void DestroyChips()
        {
            HitGroupInfo hitGroup = new HitGroupInfo(HitReasonType.AccumulatedBombExplosion, _pos);
            // Shuffled before scheduling, so the 0.05 s stagger does not follow grid order.
            Utils.RandomUtils.Shuffle(_targetChips, M3Core.Instance.Random);

            List<Cell> lockedCells = new List<Cell> { _main };
            // Locks last _fullDuration, so nothing falls into the bomb cell or the target cells
            // while beams are scheduled.
            lockedCells.AddRange(_targetChips.Select(ch => M3Core.Instance.Grid.GetCell(ch.Pos.X, ch.Pos.Y)));
            M3Core.Instance.ProcessManager.StartLogicProcess(new SetCellStateProcess(lockedCells, CellState.LOCK_FROM_FALL_IN_ME, _fullDuration));

            float delay = Utils.Constants.Instance.FallTimingByContiniousFallsCount[0];
            for (int i = 0; i < _targetChips.Count; i++)
            {
                Chip chip = _targetChips[i];
                M3Core.Instance.TournamentManager.AddCellToGroup(M3Core.Instance.Grid.GetCell(chip.Pos), ref hitGroup);
                M3Core.Instance.ProcessManager.StartLogicProcess(new SetChipStateProcess(chip, ChipState.FREEZED, _fullDuration));

                LogicProcessBase? onEnd = null;
                // Only the final beam gets _proc_OnEnd; every other beam gets null.
                if (i == _targetChips.Count - 1)
                {
                    onEnd = _proc_OnEnd;
                }

                Cell targetCell = M3Core.Instance.Grid.GetCell(chip.Pos.X, chip.Pos.Y);
                AccumulatedBombBeam_LogicProcess beam = new AccumulatedBombBeam_LogicProcess(_main.Pos, targetCell, _addons, hitGroup, onEnd);
                M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(beam, delay);
                delay += 0.05f;
            }

            // With no targets no beam would carry the end process, so it is started directly.
            if (_targetChips.Count == 0 && _proc_OnEnd != null)
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(_proc_OnEnd);
            }
        }

        private List<Chip> GetChipsOfColorThatCanBeHittedNow(ChipColor color)
        {
            // Compares each chip's GetMatchingValue with the color's integer value.
            return GetAllChipsThatCanBeHittedNow().Where(chip => chip.GetMatchingValue() == (int)color).ToList();
        }

        /// <summary>
        /// Scans the whole grid and keeps chips that are not protected from hit, whose top model is
        /// not an accumulated bomb, honey or dough, and that are not in the bomb's own cell.
        /// </summary>
        private List<Chip> GetAllChipsThatCanBeHittedNow()
        {
            List<Chip> chips = new List<Chip>();
            for (int x = 0; x < M3Core.Instance.Grid.Width; x++)
            {
                for (int y = 0; y < M3Core.Instance.Grid.Height; y++)
                {
                    Cell cell = M3Core.Instance.Grid.GetCellSafe(x, y);
                    if (cell != null
                        && cell.Chip != null
                        && !cell.Chip.States.ProtectedFromHit.Exists()
                        && !(cell.Chip.TopModel is ChipModelBonusAccumulatedBomb)
                        && !(cell.Chip.TopModel is ChipModelHoney)
                        && !(cell.Chip.TopModel is ChipModelDough)
                        && cell.Pos != _main.Pos)
                    {
                        chips.Add(cell.Chip);
                    }
                }
            }
            return chips;
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new ExplodeAccumulatedBomb_VisualProcess(_pos, ProcessTimer.Duration);
        }
    }
}
