/*
 * Wraps delegates as StateHandler enter and exit hooks and passes the handler itself to each one.
 * When no exit delegate is given, OnExit does nothing.
 */
using System;

namespace Helpers.Queue
{
    class ActionHandler : StateHandler
    {
        readonly Action<StateHandler> _onEnter;
        readonly Action<StateHandler> _onExit;

        public ActionHandler(Action<StateHandler> onEnter, Action<StateHandler> onExit)
        {
            _onEnter = onEnter;
            _onExit = onExit;
        }

        public ActionHandler(Action<StateHandler> onEnter)
        {
            _onEnter = onEnter;
        }

        public override void OnEnter()
        {
            _onEnter?.Invoke(this);
        }

        public override void OnExit()
        {
            _onExit?.Invoke(this);
        }
    }
}
