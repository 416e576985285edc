/*
 * Moves a MonoBehaviour's position from one point to another over a set time along a path bowed by
 * a random sideways offset, calling hooks before and after.
 */
using System;
using Weldavo.Core.Helpers;
using Weldavo.Helpers;
using UnityEngine;

namespace Weldavo.Sequencer.Interpreters
{
	public class LerpPositionAnimation<T> : InterpreterBase where T: MonoBehaviour
	{
		private readonly Func<T> _target;
		private readonly Func<Vector3> _from;
		private readonly Func<Vector3> _to;
		private readonly float _time;
		private readonly Action<T> _beginCallback;
		private readonly Action<T> _callback;
		
		public LerpPositionAnimation(Func<T> target, Func<Vector3> from, Func<Vector3> to, float time, Action<T> beginCallback, Action<T> callback)
		{
			_target = target;
			_from = from;
			_to = to;
			_time = time;
			_beginCallback = beginCallback;
			_callback = callback;
		}

		public override System.Collections.Generic.IEnumerator<float> Interpretate()
		{
			_beginCallback?.Invoke(_target());

			// Endpoints are read once, so changes to their sources during the run are ignored.
			var fromPos = _from();
			var toPos = _to();

			// The offset bound is a quarter of the gap and applies on X and Y only, so moving from
			// (0,0,0) to (8,0,0) allows up to ±2 on each axis.
			var distance = Vector3.Distance(fromPos, toPos) / 4;
			var randomDirection = new Vector3(UnityEngine.Random.Range(-distance, distance), UnityEngine.Random.Range(-distance, distance), 0);

			yield return MEC.Timing.WaitUntilDone(MEC.Timing.RunCoroutine(CoroutinesTimers.TimerTickAsFlaot(state =>
			{
				// Zero at state 0 and 1 and peaking at 1 when state is 0.5, so the bow vanishes at
				// both ends.
				var multiplier = Mathf.Sin(Mathf.PI * state);

				var easing = CustomTweensHelper.Easing.Normal;

				var coeff = CustomTweensHelper.GetCoeff(state, easing);

				var tweenAdditional = randomDirection * multiplier;

				var currentPos = Vector3.Lerp(fromPos, toPos + tweenAdditional, coeff);

				_target().transform.position = currentPos;
			}, _time, () =>
			{
				_callback?.Invoke(_target());
			})));
		}
	}
}
