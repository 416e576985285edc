/*
 * Holds a chip in the end-of-fall state for the EndFallTiming constant while the visual plays the
 * landing bounce. The state is removed on exit.
 */
#nullable enable

namespace Match3
{
    public class EndFallChip_LogicProcess : LogicProcessBase
    {
        private readonly Chip chip;

        public EndFallChip_LogicProcess(Chip chip)
        {
            this.chip = chip;
            float duration = Utils.Constants.Instance.EndFallTiming;
            SetTimer(duration);
            // Added in the constructor rather than on entry, so the state exists from the moment
            // the process is created.
            chip.States.EndFall.Add();
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
            chip.States.EndFall.Remove();
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new EndFallChip_VisualProcess(chip, ProcessTimer.Duration);
        }
    }
}
