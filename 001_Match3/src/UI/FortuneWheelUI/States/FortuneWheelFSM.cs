/*
 * Adds per-frame Update and dark veil forwarding to the current state; both do nothing while no
 * state is set.
 */
using Plugins.Weldavo.FSM.Simple;

namespace UI.FortuneWheelUI.States
{
    public class FortuneWheelFSM : Fsm<FortuneWheelState>
    {
        public void Update()
        {
            if (Current != null)
            {
                Current.Update();
            }
        }

        public void OnDarkVeilClick()
        {
            if (Current != null)
            {
                Current.OnDarkVeilClick();
            }
        }
    }
}
