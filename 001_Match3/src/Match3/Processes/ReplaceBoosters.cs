/*
 * Immediate process that swaps the chip in a cell for a bonus chip and pushes nearby chips away.
 * On entry it queues destruction of the current chip, builds the bonus picked by type, and queues
 * adding it to the cell. It then starts a booster wave on each static fallable chip in the cells
 * returned around the new chip. Its visual part plays the arrival effect over the cell.
 */
using Weldavo.Core.Extensions;
using LoadableContent.Confectum;

namespace Match3.Processes
{
    public class ReplaceBoosters : ImmidiateProcessBase
    {
        private readonly ConfectumModel _confectum;
        private readonly BonusType _bonus;
        private readonly ChipColor _color;
        private readonly Cell _cell;

        public ReplaceBoosters(ConfectumModel confectum, Cell cell, BonusType bonus, ChipColor color)
        {
            _confectum = confectum;
            _bonus = bonus;
            _color = color;
            _cell = cell;
        }

        protected override void DoOnEnter()
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChip_LogicProcess(_cell));
            Chip chip = null;
            
            // Only these four bonus types are built; any other type leaves chip null, and the wave
            // step below is skipped.
            if (_bonus == BonusType.ACCUMULATED_BOMB)
                chip = LogicFactory.CreateBonusAccumulatedBombInCell(_cell);
            else if (_bonus == BonusType.BLAST)
                chip = LogicFactory.CreateBonusBlastInCell(_cell, _color);
            else if (_bonus == BonusType.BOMB)
                chip = LogicFactory.CreateBonusBombInCell(_cell, _color);
            else if (_bonus == BonusType.CROSS)
                chip = LogicFactory.CreateBonusCrossInCell(_cell, _color);
            
            M3Core.Instance.ProcessManager.StartLogicProcess(new AddChipToCell_LogicProcess(_cell, chip));
            if (chip != null)
            {
                // Each wave direction is the normalized vector from the new chip's GameObject
                // toward that neighbour's, so chips are pushed outward from the bonus.
                M3Core.Instance.Grid.GetCellsInRectOfCenter(chip.Pos, 1, 1).Select(a => a.Chip).Where(b => b != null && b.IsStaticFallable()).ToList()
                    .Do(a => M3Core.Instance.ProcessManager.StartLogicProcess(new StartBoosterWave_LogicProcess(a, (a.GameObject.transform.position - chip.GameObject.transform.position).normalized)));
            }
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new ReplaceBoostersVisual(_confectum, _cell, ProcessTimer.Duration);
        }
    }
}
