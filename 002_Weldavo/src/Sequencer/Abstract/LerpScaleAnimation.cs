/*
 * Describes a scale tween on a MonoBehaviour target and turns it into an interpreter-side
 * LerpScaleAnimation. The target is looked up when GetInterpreter runs, while the start and end
 * scales stay as delegates passed on to the interpreter. The begin and end callbacks and an
 * optional easing travel with it.
 */
using System;
using Weldavo.Helpers;
using Weldavo.Sequencer.Interpreters;
using UnityEngine;

namespace Weldavo.Sequencer.Abstract
{
    public class LerpScaleAnimation<T> : AbstractEventBase where T : MonoBehaviour
    {
        private readonly Func<T> _sourceTarget;
        private readonly Func<Vector3> _from;
        private readonly Func<Vector3> _to;
        private readonly float _time;
        private readonly Action<T> _beginCallback;
        private readonly Action<T> _callback;
        private CustomTweensHelper.Easing _easing;

        public LerpScaleAnimation(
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

        /// <summary>
        /// Returns this for chaining. It must be called before GetInterpreter, because the easing
        /// value is copied at that point. If it is never called, the enum's default value is used.
        /// </summary>
        public LerpScaleAnimation<T> SetEasing(CustomTweensHelper.Easing easing)
        {
            _easing = easing;
            return this;
        }

        public override InterpreterBase GetInterpreter()
        {
            // Resolved once per GetInterpreter call, and the lambda below keeps returning this
            // captured object.
            var target = _sourceTarget.Invoke();

            return new Interpreters.LerpScaleAnimation<T>(
                () => target,
                _from,
                _to,
                _time,
                _easing,
                _beginCallback,
                _callback);
        }
    }
}
