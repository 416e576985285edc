/*
 * Shows or hides a wax piece's game object when entered. The whole change happens in DoOnEnter;
 * update and exit do nothing.
 */
namespace Match3
{
    public class SetTunerWaxVisualState_VisualProcess : VisualProcessBase
    {
        private readonly TunerWax _tunerWax;
        private readonly bool _isActive;

        public SetTunerWaxVisualState_VisualProcess(TunerWax tunerWax, bool isActive, int duration) : base(duration)
        {
            _tunerWax = tunerWax;
            _isActive = isActive;
        }

        protected override void DoOnEnter()
        {
            _tunerWax.GameObject.SetActive(_isActive);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
