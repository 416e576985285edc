/*
 * Destroys the wax tuner at a position through the wax manager. It does so only when wax exists
 * there and the hit reason can hit wax.
 */
#nullable enable

namespace Match3
{
    public class DestroyTunerWax_LogicProcess : ImmidiateProcessBase
    {
        private readonly TunerWax _tuner;
        private readonly HitReasonBase _hitReason;

        public DestroyTunerWax_LogicProcess(IPoint pos, HitReasonBase hitReason)
        {
            _hitReason = hitReason;
            // Looked up once at construction. A null result here makes CheckPreconditions return
            // false.
            _tuner = M3Core.Instance.OnGridStableManagers.WaxManager.Get(pos);
        }

        public override bool CheckPreconditions()
        {
            if (_tuner == null)
            {
                return false;
            }
            if (!_hitReason.CanHitTunerWax())
            {
                return false;
            }
            return true;
        }

        protected override void DoOnEnter()
        {
            M3Core.Instance.OnGridStableManagers.WaxManager.DestroyTunerWax(_tuner.Pos);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // The same tuner object goes to the visual, which uses its position and game object.
            return new DecrementTunerWaxLevel_VisualProcess(_tuner, ProcessTimer.Duration);
        }
    }
}
