/*
 * Immediate process that sets a charged mechanism's selected flag and then lets a zero-length
 * visual process refresh the mechanism's look on the board from that flag.
 */
namespace Match3
{
    /// <summary>
    /// Используем для выделения заряженных, а не зарядки.
    /// </summary>
    public class SetSelectedStateChargedMechanism_LogicProcess : ImmidiateProcessBase
    {
        private readonly ChargingMechanism _mechanism;
        private readonly bool _isSelected;

        // constructors
        public SetSelectedStateChargedMechanism_LogicProcess(ChargingMechanism mechanism, bool isSelected)
        {
            _mechanism = mechanism;
            _isSelected = isSelected;
        }

        // override methods
        protected override void DoOnEnter()
        {
            // The flag is stored on the mechanism itself, so the linker refresh in the visual step
            // shows whatever value the flag holds at that moment.
            _mechanism.IsSelected = _isSelected;
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new SelectChargedMechanism_VisualProcess(_mechanism);
        }
    }
}
