/*
 * Adds a wax layer to the chip at a tuner wax position. It starts one process that puts a new wax
 * model on top of the chip and another that sets the tuner wax's visual state to false.
 */
namespace Match3
{
    public class IncrementTunerWaxLevel_LogicProcess : ImmidiateProcessBase
    {
        private readonly IPoint _pos;
        private Chip _chip;

        public IncrementTunerWaxLevel_LogicProcess(IPoint pos)
        {
            _pos = pos;
        }

        public override bool CheckPreconditions()
        {
            // The chip is looked up here and kept for DoOnEnter; an empty cell makes the process
            // fail its precondition.
            _chip = M3Core.Instance.Grid.GetCell(_pos.X, _pos.Y).Chip;
            return _chip != null;
        }

        protected override void DoOnEnter()
        {
            var model = LogicFactory.CreateWaxModel(_chip);
            M3Core.Instance.ProcessManager.StartLogicProcess(new AddModelOnTop_LogicProcess(_chip, model));

            var tunerWax = M3Core.Instance.OnGridStableManagers.WaxManager.Get(_pos);
            M3Core.Instance.ProcessManager.StartLogicProcess(new SetTunerWaxVisualState_LogicProcess(tunerWax, false));
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return null;
        }
    }
}
