/*
 * Animates a comic page's elements in and out. PlayShow first turns every element's state off,
 * then a coroutine tweens each element in, waits a fixed time and calls back. PlayHide tweens the
 * elements out the same way but does not reset their state first. GetState reports Showing or
 * Hiding while a coroutine runs.
 */
using System.Collections;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Comics
{
	public class ComicsPage: MonoBehaviour
	{
		private float _showTime = 0.5f;
		private float _hideTime = 0.5f;
		
		public List<ComicsPageElement> Elements = new List<ComicsPageElement>();

		private ComicsPage.State _state;

		public ComicsPage.State GetState()
		{
			return _state;
		}

		public enum State
		{
			None,Showing,Hiding
		}

		/// <summary>
		/// Inspector button that rebuilds Elements from the ComicsPageElement components found on
		/// this object and its children.
		/// </summary>
		[Button]
		private void Validate()
		{
			this.Elements = this.GetComponentsInChildren<ComicsPageElement>().ToList();
		}

		private void SetStateForAllElements(bool state)
		{
			foreach (var element in this.Elements)
			{
				element.SetState(state);
			}
		}

		public void PlayShow(System.Action complete)
		{
			SetStateForAllElements(false);
			StartCoroutine(PlayShowCoroutine(complete));
		}
		
		public void PlayHide(System.Action complete)
		{
			StartCoroutine(PlayHideCoroutine(complete));
		}

		IEnumerator PlayShowCoroutine(System.Action complete)
		{
			_state = State.Showing;
			
			foreach (var element in this.Elements)
			{
				element.PlayTweenIn();
			}
			
			// The callback runs before the state returns to None, so code inside it still sees
			// Showing. The same holds for Hiding below.
			yield return new WaitForSeconds(_showTime);
			complete?.Invoke();
			
			_state = State.None;
		}

		IEnumerator PlayHideCoroutine(System.Action complete)
		{
			_state = State.Hiding;
			
			foreach (var element in this.Elements)
			{
				element.PlayTweenOut();
			}
			
			yield return new WaitForSeconds(_hideTime);
			complete?.Invoke();
			
			_state = State.None;
		}
	}
}
