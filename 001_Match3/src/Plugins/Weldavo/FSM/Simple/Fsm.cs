namespace Plugins.Weldavo.FSM.Simple
{
    /// A state machine holding one state at a time: setting a state exits the current one, then enters the new one.
    public class Fsm<T> where T : FsmState
    {
        public T Current { get; private set; }

        public void SetState(T state)
        {
            var previous = Current;
            Current = null;
            previous?.OnExit();

            Current = state;
            state?.OnEnter();
        }
    }
}
