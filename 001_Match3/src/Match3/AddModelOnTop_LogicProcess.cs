/*
 * Adds a model on top of a chip. The logic step attaches the model to the chip on entry and
 * finishes at once. The paired visual then builds the model's visual on that chip, with the same
 * duration as the logic timer.
 */
namespace Match3
{
    public class AddModelOnTop_LogicProcess : ImmidiateProcessBase
    {
        private readonly Chip _chip;
        private readonly ChipModelBase _model;

        public AddModelOnTop_LogicProcess(Chip chip, ChipModelBase model)
        {
            _chip = chip;
            _model = model;
        }

        protected override void DoOnEnter()
        {
            // The model is part of the chip's logic state from here on, even before its visual
            // appears.
            _chip.AddModel(_model);
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new AddModelOnTop_VisualProcess(_chip, _model, ProcessTimer.Duration);
        }
    }

    public class AddModelOnTop_VisualProcess : VisualProcessBase
    {
        private readonly Chip _chip;
        private readonly ChipModelBase _model;

        public AddModelOnTop_VisualProcess(Chip chip, ChipModelBase model, int duration) : base(duration)
        {
            _chip = chip;
            _model = model;
        }

        protected override void DoOnEnter()
        {
            // The visual is built from both the chip and the model, so it is attached to the
            // chip's existing visuals rather than standing alone.
            VisualFactory.CreateVisualForChipModel(_chip, _model, false);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
