/*
 * Immediate process that stores a position as the selected chip in the input manager and then lets
 * its visual process place or clear the selection marker at that same position.
 */
namespace Match3
{
    public class SetSelectedChip_LogicProcess : ImmidiateProcessBase
    {
        private readonly IPoint _pos;

        // constructors
        public SetSelectedChip_LogicProcess(IPoint pos)
        {
            _pos = pos;
        }

        // override methods
        protected override void DoOnEnter()
        {
            M3Core.Instance.InputManager.SetSelectedChip(_pos);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new SetSelectedChip_VisualProcess(_pos, ProcessTimer.Duration);
        }
    }
}
