/*
 * Base for wheel states: stores the shared window data and requires each state to handle per-frame
 * updates and dark veil clicks.
 */
using Plugins.Weldavo.FSM.Simple;

namespace UI.FortuneWheelUI.States
{
    public abstract class FortuneWheelState : FsmState
    {
        private readonly FortuneWheelData _data;

        public FortuneWheelState(FortuneWheelData data)
        {
            _data = data;
        }

        public FortuneWheelData Data => _data;
        public abstract void Update();
        public abstract void OnDarkVeilClick();
    }
}
