/*
 * Describes a move of a MonoBehaviour target's position and builds an interpreter-side
 * LerpPositionAnimation for it, with no easing option.
 */
using System;
using Weldavo.Core.Helpers;
using Weldavo.Helpers;
using Weldavo.Sequencer.Interpreters;
using UnityEngine;

namespace Weldavo.Sequencer.Abstract
{
    public class TransformFlyAnimation<T> : AbstractEventBase where T : MonoBehaviour
    {
        private readonly Func<T> _sourceTarget;
        private readonly Func<Vector3> _from;
        private readonly Func<Vector3> _to;
        private readonly float _time;
        private readonly Action<T> _beginCallback;
        private readonly Action<T> _callback;

        public TransformFlyAnimation(
            Func<T> sourceTarget, 
            Func<Vector3> from, 
            Func<Vector3> to, 
            float time,
            Action<T> beginCallback,
            Action<T> callback)
        {
            _sourceTarget = sourceTarget;
            _from = from;
            _to = to;
            _time = time;
            _beginCallback = beginCallback;
            _callback = callback;
        }

        public override InterpreterBase GetInterpreter()
        {
            // The target delegate is invoked once here and its result captured, so the interpreter
            // keeps working on that object. The from and to values remain delegates for the
            // interpreter to evaluate.
            var target = _sourceTarget.Invoke();

            return new Interpreters.LerpPositionAnimation<T>(
                () => target,
                _from,
                _to,
                _time,
                _beginCallback,
                _callback);
        }
    }
}
