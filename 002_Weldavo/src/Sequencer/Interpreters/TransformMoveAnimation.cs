using System;
using System.Collections.Generic;
using UnityEngine;

namespace Weldavo.Sequencer.Interpreters
{
	/// <summary>Moves the target towards a (possibly moving) point at a constant speed until it gets there.</summary>
	public class TransformMoveAnimation<T> : InterpreterBase where T : UnityEngine.Component
	{
		private readonly Func<T> _target;
		private readonly Func<Vector3> _to;
		private readonly float _speed;
		private readonly Action<T> _beginCallback;
		private readonly Action<T> _callback;

		public TransformMoveAnimation(Func<T> target, Func<Vector3> to, float speed, Action<T> beginCallback, Action<T> callback)
		{
			_target = target;
			_to = to;
			_speed = speed;
			_beginCallback = beginCallback;
			_callback = callback;
		}

		public override IEnumerator<float> Interpretate()
		{
			var target = _target();
			_beginCallback?.Invoke(target);

			while (target != null && target.transform.position != _to())
			{
				target.transform.position = Vector3.MoveTowards(target.transform.position, _to(), _speed * Time.deltaTime);
				yield return MEC.Timing.WaitForOneFrame;
			}

			_callback?.Invoke(target);
		}
	}
}
