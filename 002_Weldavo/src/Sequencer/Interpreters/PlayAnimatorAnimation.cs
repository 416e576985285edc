/*
 * Plays an Animator state by name or through a PlayAnimatorBehavior, waits roughly the clip's
 * length, then puts back the active flags of the object and its parent.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using Weldavo.Sequencer.Abstract;

namespace Weldavo.Sequencer.Interpreters
{
	using Timing = MEC.Timing;

	internal class PlayAnimatorAnimation : InterpreterBase
	{
		private readonly Animator _animator;
		private readonly PlayAnimatorBehavior _behavior;
		private readonly string _name;

		public PlayAnimatorAnimation(Animator animator, string name)
		{
			_animator = animator;
			_name = name;
		}

		public PlayAnimatorAnimation(Animator animator, PlayAnimatorBehavior behavior)
		{
			_animator = animator;
			_behavior = behavior;
		}

		public override IEnumerator<float> Interpretate()
		{
			if (_animator == null)
			{
				yield break;
			}

			Transform parent = _animator.transform.parent;
			// A missing parent counts as active, so it is neither activated nor restored.
			bool isParentActive = parent == null || parent.gameObject.activeSelf;
			bool isGoActive = _animator.gameObject.activeSelf;

			if (!isParentActive)
			{
				parent.gameObject.SetActive(true);
			}

			if (!isGoActive)
			{
				_animator.gameObject.SetActive(true);
			}
			
			_animator.enabled = true;
			
			// The behavior, when given, is used instead of the name.
			if (_behavior != null)
			{
				_behavior.Play(_animator);
			}
			else
			{
				_animator.Play(_name);
			}
			
			// Waiting two frames lets the animator report the newly started clip, and the time
			// spent is taken off the wait. Example: length 1, speed 2 and frames of 0.016 s give
			// 0.5 - 0.032 = 0.468 s.
			yield return 0;
			var deltaSum = Time.deltaTime;
			yield return 0;
			deltaSum += Time.deltaTime;
				
			var clipInfo = _animator.GetCurrentAnimatorClipInfo(0);
			if (clipInfo == null)
				{yield break;}
				
			if (clipInfo.Length == 0)
				{yield break;}
				
			if (clipInfo[0].clip == null)
				{yield break;}

			var state = _animator.GetCurrentAnimatorStateInfo(0);
			var speedMultiplier = state.speed;

			var duration = clipInfo[0].clip.length / speedMultiplier - deltaSum;
			yield return Timing.WaitForSeconds(duration);
			if (parent != null)
			{
				parent.gameObject.SetActive(isParentActive);
			}

			_animator.gameObject.SetActive(isGoActive);
		}
	}
}
