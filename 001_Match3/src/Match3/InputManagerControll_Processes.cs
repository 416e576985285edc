/*
 * Two immediate processes that switch the input manager off and on, so other processes can block
 * player input for a stretch of play, as the reshuffle does. Neither has a visual step or exit
 * work, and the flag changes as soon as the process is entered.
 */
namespace Match3
{
    public class DisableInput_LogicProcess : ImmidiateProcessBase
    {
        // constructors
        public DisableInput_LogicProcess() { }

        // override methods
        protected override void DoOnEnter()
        {
            M3Core.Instance.InputManager.IsActive = false;
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return null;
        }
    }

    public class EnableInput_LogicProcess : ImmidiateProcessBase
    {
        // constructors
        public EnableInput_LogicProcess() { }

        // override methods
        protected override void DoOnEnter()
        {
            M3Core.Instance.InputManager.IsActive = true;
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return null;
        }
    }
}
