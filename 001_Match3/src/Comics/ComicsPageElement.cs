/*
 * Shows and hides one element of a comics page after a per-element delay. PlayTweenIn activates
 * the object and plays the animator's "In" state. PlayTweenOut plays "Out", or simply deactivates
 * the object when no animator is set. Each delayed timer is tied to this component with AddTo, so
 * it is disposed when the component is destroyed.
 */
using System;
using UniRx;
using UnityEngine;

namespace Comics
{
	public class ComicsPageElement : MonoBehaviour
	{
		[SerializeField]
		private Animator _animator;

		[SerializeField]
		private float _delay;

		/// <summary>
		/// In the editor, fills an empty animator reference from the object's children.
		/// </summary>
		private void OnValidate()
		{
			if (_animator == null)
			{
				_animator = GetComponentInChildren<Animator>();
			}
		}

		public void SetState(bool state)
		{
			gameObject.SetActive(state);
		}

		public void PlayTweenIn()
		{
			Observable.Timer(TimeSpan.FromSeconds(_delay)).Subscribe(l =>
			{
				SetState(true);
				if (_animator != null)
				{
					_animator.Play("In");
				}
			}).AddTo(this);
		}

		public void PlayTweenOut()
		{
			// With an animator, the object stays active here; deactivating it is left to whatever
			// the "Out" animation drives.
			Observable.Timer(TimeSpan.FromSeconds(_delay)).Subscribe(l =>
			{
				if (_animator != null)
				{
					_animator.Play("Out");
				}
				else
				{
					SetState(false);
				}
			}).AddTo(this);
		}
	}
}
