/*
 * Spawns a new chip in a cell and times its entry like a fall. The cell's born tuner is looked up
 * when the process is built. On entry the duration comes from the fall manager, and a jar tuner
 * draws chip data from its jar while any other tuner generates random runtime data. The new chip
 * is then marked as borning, the generator and ingredient bookkeeping is updated, and its run of
 * falls starts at 1. On exit the borning state is cleared, the fall flag is raised, and an
 * automatic match check is queued for once the chip stops falling.
 */
using UnityEngine;
using Utils;

namespace Match3
{
    public class BornChip_LogicProcess : LogicProcessBase
    {
        private readonly Cell _cell;
        private readonly TunerBornBase _tunerBorn;
        private bool _slowBorn;

        public BornChip_LogicProcess(Cell cell)
        {
            _cell = cell;
            _tunerBorn = M3Core.Instance.BornManager.GetTunerBorn(cell.Pos.X, cell.Pos.Y);
        }

        protected override void DoOnEnter()
        {
            var duration = M3Core.Instance.FallManager.GetFallTiming(_cell.Pos);
            // The spawn counts as slow when its fall timing equals the first entry of the
            // constants table. Approximately is used because the values are floats.
            _slowBorn = Mathf.Approximately(duration, Constants.Instance.FallTimingByContiniousFallsCount[0]);
            SetTimer(duration);

            if (_tunerBorn.Type == TunerBornType.JAR)
            {
                var chipGenerateData =
                    M3Core.Instance.ChipGeneratorManager.GeneratorJar.GetRandomChipFromJar(((TunerBornJar) _tunerBorn));
                M3Core.Instance.ChipGeneratorManager.GenerateChip(M3Core.Instance.Grid, _cell, chipGenerateData);
            }
            else
            {
                var chipGenerateData =
                    M3Core.Instance.ChipGeneratorManager.GenerateRandomChipData_OnRuntime(_cell.Pos);
                M3Core.Instance.ChipGeneratorManager.GenerateChip(M3Core.Instance.Grid, _cell, chipGenerateData);
            }

            // Relies on GenerateChip having put the new chip into _cell, since the cell's chip is
            // used without a null check.
            _cell.Chip.States.Borning.Add();

            M3Core.Instance.ChipGeneratorManager.GeneratorByMinMax.SetNeedUpdateFlag();
            M3Core.Instance.LowerIngredientManager.UpdateIngredientsToGenerateOnTurn();
            // The spawn counts as the chip's first fall, so the next fall is timed as a
            // continuation.
            _cell.Chip.ContiniousFallsCount = 1;
        }

        protected override void DoOnExit()
        {
            // The cell may have lost its chip during the timer, so the borning state is removed
            // only when a chip is still there.
            if (_cell.Chip != null)
            {
                _cell.Chip.States.Borning.Remove();
            }

            M3Core.Instance.FallManager.FallFlag = true;
            // The match check waits on a condition tied to the cell's current chip and runs once
            // that chip is no longer falling.
            M3Core.Instance.MatchManager.NeedCheckMatchReasons.Add(new MatchReason_AutoMatch(new CheckMatchesCondition_ChipNotFalling(_cell.Chip)));

        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new BornChip_VisualProcess(_cell, _slowBorn, ProcessTimer.Duration, _tunerBorn);
        }
    }
}
