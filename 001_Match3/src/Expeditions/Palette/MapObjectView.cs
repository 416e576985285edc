/*
 * Shows one of several visual states for a map object, either by enabling the matching child
 * GameObject or by firing an Animator trigger named after the state index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Expeditions.Palette
{
	public class MapObjectView : MonoBehaviour
	{
		public List<GameObject> States = new List<GameObject>();

		/// <summary>
		/// -1 means no state has been applied yet, so the first SetState always takes effect.
		/// </summary>
		private int _current = -1;

		[SerializeField]
		private bool _visualDrivenByAnimation;
		private Animator _animator;

		private void Awake()
		{
			ResetCurrentState();

			_animator = GetComponent<Animator>();
			if (_animator != null)
			{
				// Kept disabled so no animation runs before the first animated SetState.
				_animator.enabled = false;
			}
		}

		public void SetState(int index, bool animating)
		{
			if (_current == index)
			{
				return;
			}
			_current = index;

			if (animating && _animator != null)
			{
				_animator.enabled = true;
				_animator.SetTrigger(index.ToString());

				// When the animation drives the visuals, the child objects are left as they are.
				if (_visualDrivenByAnimation)
				{
					return;
				}
			}

			// Exactly the child at index is active; an index outside the list hides them all.
			for (var i = 0; i < States.Count; i++)
			{
				States[i].SetActive(i == index);
			}
		}

		private void ResetCurrentState()
		{
			_current = -1;
		}
	}
}
