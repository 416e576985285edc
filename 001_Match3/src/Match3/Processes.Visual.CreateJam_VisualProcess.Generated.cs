/*
 * Creates the visual for a jam tuner that the logic process already made. It does nothing on
 * update or exit.
 */
#nullable enable

namespace Match3
{
    public class CreateJam_VisualProcess : VisualProcessBase
    {
        private readonly TunerJam _jam;

        public CreateJam_VisualProcess(TunerJam jam, int duration) : base(duration)
        {
            _jam = jam;
        }

        protected override void DoOnEnter()
        {
            VisualFactory.CreateVisualTunerJam(_jam, true);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
