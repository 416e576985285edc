/*
 * Shows a newly created wax tuner by asking the visual factory to build its visual on enter;
 * nothing happens on update or exit.
 */
namespace Match3
{
    public class GenerateNewTunerWax_VisualProcess : VisualProcessBase
    {
        private readonly TunerWax _tunerWax;

        public GenerateNewTunerWax_VisualProcess(TunerWax tunerWax, int duration) : base(duration)
        {
            _tunerWax = tunerWax;
        }

        protected override void DoOnEnter()
        {
            VisualFactory.CreateVisualTunerWax(_tunerWax);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
