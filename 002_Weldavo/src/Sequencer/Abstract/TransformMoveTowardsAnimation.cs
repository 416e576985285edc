/*
 * Sequencer event that moves a component toward a target point. It keeps delegates for the
 * component, the destination and two callbacks, plus a speed, and passes them to a
 * TransformMoveAnimation interpreter.
 */
using System;
using UnityEngine;
using Weldavo.Sequencer.Interpreters;

namespace Weldavo.Sequencer.Abstract
{
    public class TransformMoveTowardsAnimation<T> : AbstractEventBase where T: UnityEngine.Component
    {
        private readonly Func<T> _sourceTarget;
        private readonly Func<Vector3> _from;
        private readonly Func<Vector3> _to;
        private readonly float _speed;
        private readonly Action<T> _beginCallback;
        private readonly Action<T> _callback;
        
        public TransformMoveTowardsAnimation(Func<T> sourceTarget, Func<Vector3> to, float speed, Action<T> beginCallback, Action<T> callback)
        {
            _sourceTarget = sourceTarget;
            _to = to;
            _speed = speed;
            _beginCallback = beginCallback;
            _callback = callback;
        }
        
        public override InterpreterBase GetInterpreter()
        {
            // The component source is read once, when the interpreter is made, and the closure
            // below keeps that result even if the source later returns another.
            var target = _sourceTarget();
            return new TransformMoveAnimation<T>(() => target, _to, _speed, _beginCallback, _callback);
        }
    }
}
