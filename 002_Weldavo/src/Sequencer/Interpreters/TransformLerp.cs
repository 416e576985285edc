using System;
using System.Collections.Generic;
using UnityEngine;
using Weldavo.Core.Helpers;
using Weldavo.Sequencer.Abstract.TransformLerp;

namespace Weldavo.Sequencer.Interpreters
{
	internal class TransformLerp : InterpreterBase
	{
		private readonly Func<Transform> _transform;
		private readonly Action<Transform> _onBegin;
		private readonly Func<Vector3> _from;
		private readonly Func<Vector3> _to;
		private readonly TransformLerpSettingsBase _settings;

		public TransformLerp(Func<Transform> transform, Action<Transform> onBegin, Func<Vector3> from, Func<Vector3> to, TransformLerpSettingsBase settings)
		{
			_transform = transform;
			_onBegin = onBegin;
			_from = from;
			_to = to;
			_settings = settings;
		}

		public override IEnumerator<float> Interpretate()
		{
			var target = _transform();
			if (target == null)
			{
				yield break;
			}

			_onBegin?.Invoke(target);

			var fromPos = _from();
			var toPos = _to();
			var player = _settings.GetPlayer();

			yield return MEC.Timing.WaitUntilDone(MEC.Timing.RunCoroutine(CoroutinesTimers.TimerTickAsFlaot(state =>
			{
				player.Play(target, fromPos, toPos, state);
			}, _settings.GetTime())));
		}
	}
}
