/*
 * Creates a jam at one grid position on entry, reports the spread to level-task progress, and
 * hands the new jam to a visual process for display.
 */
#nullable enable

namespace Match3
{
    public class CreateJam_LogicProcess : ImmidiateProcessBase
    {
        private readonly IPoint _pos;
        private TunerJam _jam;

        public CreateJam_LogicProcess(IPoint pos)
        {
            _pos = pos;
        }

        protected override void DoOnEnter()
        {
            _jam = M3Core.Instance.JamManager.CreateJam(_pos);
            M3Core.Instance.LevelTasksProgress.OnJamSpreaded();
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // Needs DoOnEnter to have run first, because _jam stays unset until then.
            return new CreateJam_VisualProcess(_jam, ProcessTimer.Duration);
        }
    }
}
