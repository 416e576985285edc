/*
 * Tweens a MonoBehaviour's local scale between two vectors over a set time with a chosen easing,
 * calling hooks before and after.
 */
using System;
using Weldavo.Helpers;
using Weldavo.Core.Helpers;
using UnityEngine;

namespace Weldavo.Sequencer.Interpreters
{
	public class LerpScaleAnimation<T> : InterpreterBase where T: MonoBehaviour
	{
		private readonly Func<T> _target;
		private readonly Func<Vector3> _from;
		private readonly Func<Vector3> _to;
		private readonly float _time;
		private readonly CustomTweensHelper.Easing _easing;
		private readonly Action<T> _beginCallback;
		private readonly Action<T> _callback;
		
		public LerpScaleAnimation(Func<T> target, Func<Vector3> from, Func<Vector3> to, float time, CustomTweensHelper.Easing easing, Action<T> beginCallback, Action<T> callback)
		{
			_target = target;
			_from = from;
			_to = to;
			_time = time;
			_easing = easing;
			_beginCallback = beginCallback;
			_callback = callback;
		}

		public override System.Collections.Generic.IEnumerator<float> Interpretate()
		{
			_beginCallback?.Invoke(_target());

			yield return MEC.Timing.WaitUntilDone(MEC.Timing.RunCoroutine(CoroutinesTimers.TimerTickAsFlaot(state =>
			{
				// The target and both endpoints are re-read every tick, unlike
				// LerpPositionAnimation, so a moving endpoint is followed and the target delegate
				// must keep returning a live object.
				_target().transform.localScale = Vector3.Lerp(_from(), _to(), CustomTweensHelper.GetCoeff(state, _easing));
			}, _time, () =>
			{
				_callback?.Invoke(_target());
			})));
		}
	}
}
