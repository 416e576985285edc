/*
 * Asks the tornado manager to destroy the tornado at a position on entry and passes the returned
 * tornado to a visual that slides it off.
 */
#nullable enable

namespace Match3
{
    public class DestroyTornado_LogicProcess : ImmidiateProcessBase
    {
        private readonly IPoint _pos;
        private Tornado _tornado;

        public DestroyTornado_LogicProcess(IPoint pos)
        {
            _pos = pos;
        }

        protected override void DoOnEnter()
        {
            _tornado = M3Core.Instance.OnGridStableManagers.TornadoManager.DestroyTornado(_pos);
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // Valid only after DoOnEnter has set _tornado.
            return new DestroyTornado_VisualProcess(_tornado);
        }
    }
}
