/*
 * Zero-length visual step that refreshes a charging mechanism's view on the board. On enter it
 * asks the object's MechanismLinker to re-read the mechanism, which is how a selected flag set by
 * the logic process becomes visible.
 */
namespace Match3
{
    public class SelectChargedMechanism_VisualProcess : VisualProcessBase
    {
        private readonly ChargingMechanism _mechanism;

        // constructors
        public SelectChargedMechanism_VisualProcess(ChargingMechanism mechanism) : base(0)
        {
            _mechanism = mechanism;
        }

        // override methods
        protected override void DoOnEnter()
        {
            _mechanism.GameObject.GetComponent<MechanismLinker>().Actualize(_mechanism);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
