/*
 * Puts a chip into a cell. The logic step assigns the chip to the cell on entry and finishes at
 * once. The paired visual creates the chip's visual object when it starts and runs for the same
 * duration as the logic timer.
 */
namespace Match3
{
    public class AddChipToCell_LogicProcess : ImmidiateProcessBase
    {
        private readonly Cell _cell;
        private readonly Chip _chip;

        public AddChipToCell_LogicProcess(Cell cell, Chip chip)
        {
            _cell = cell;
            _chip = chip;
        }

        protected override void DoOnEnter()
        {
            // The cell's logical chip changes here, before any visual exists; the visual is
            // created by the paired visual process.
            _cell.Chip = _chip;
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // The logic timer's duration is passed on so the visual and the logic step last
            // equally long.
            return new AddChipToCell_VisualProcess(_chip, ProcessTimer.Duration);
        }
    }
    
    public class AddChipToCell_VisualProcess : VisualProcessBase
    {
        private readonly Chip _chip;
        
        public AddChipToCell_VisualProcess(Chip chip, int duration) : base(duration)
        {
            _chip = chip;
        }

        protected override void DoOnEnter()
        {
            VisualFactory.CreateVisualChip(_chip, false);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
