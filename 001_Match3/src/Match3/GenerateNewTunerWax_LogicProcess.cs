/*
 * Creates a new wax tuner at a grid point immediately. DoOnEnter reports the creation to level
 * task progress and asks the wax manager to create it. CreateVisualProcess hands the created
 * object to the visual, so it relies on DoOnEnter having run first.
 */
namespace Match3
{
    public class GenerateNewTunerWax_LogicProcess : ImmidiateProcessBase
    {
        private readonly IPoint _pos;
        private TunerWax _tunerWax;

        public GenerateNewTunerWax_LogicProcess(IPoint pos)
        {
            _pos = pos;
        }

        protected override void DoOnEnter()
        {
            M3Core.Instance.LevelTasksProgress.OnWaxCreated();
            _tunerWax = M3Core.Instance.OnGridStableManagers.WaxManager.CreateTunerWax(_pos);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new GenerateNewTunerWax_VisualProcess(_tunerWax, ProcessTimer.Duration);
        }
    }
}
