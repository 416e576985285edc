namespace Plugins.Weldavo.FSM.Simple
{
    public abstract class FsmState
    {
        public abstract void OnEnter();
        public abstract void OnExit();
    }
}
