/*
 * Runs a comics book session as a sequence of pages, creating one page instance at a time under a
 * root transform. Begin calls ShowNext, which advances the session and shows the next page, or
 * hides the current page and completes when no page is left. OnNext hides the current page and
 * then shows the next one, ignoring taps within one second of a page appearing. OnSkip marks the
 * session as skipped, so the page animation callbacks end the comic early. Complete destroys the
 * page, completes the session and invokes the completion callback once.
 */
using System;
using Weldavo.Core;
using Weldavo.Core.Helpers;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Comics
{
	public class ComicsUI : UiBase
	{
		private ComicsBookSession _bookSession;

		private ComicsPage _pageInstance;

		/// <summary>
		/// One second, used both as the minimum time between a page appearing and OnNext acting,
		/// and as the delay before tap-to-continue reappears.
		/// </summary>
		private float _onNextTimeBlocker = 1f;

		[SerializeField]
		private GameObject _tapToContinue;

		[SerializeField]
		private RectTransform _pageRoot;

		private float _lastShowPageTime;

		private bool _inProgress;

		private Action _completeCallback;

		public override bool KeepPrefabInMemory
		{
			get
			{
				return false;
			}
		}

		public void Initialize(ComicsBookSession bookSession, Action completeCallback)
		{
			_bookSession = bookSession;
			_completeCallback = completeCallback;
		}

		public void Begin()
		{
			SetInteractable(true);
			ShowNext();
		}

		public void ShowTapToContinue(float delay)
		{
			SetNextButtonState(false);
			Observable.Timer(TimeSpan.FromSeconds(delay)).Subscribe(l =>
			{
				// The button is shown only if it is still hidden and the comic has not been
				// skipped during the delay.
				if (!_tapToContinue.activeSelf && !_bookSession.Skiped)
				{
					SetNextButtonState(true);
				}
			}).AddTo(_tapToContinue);
		}

		private void SetNextButtonState(bool state)
		{
			_tapToContinue.SetActive(state);
		}

		/// <summary>
		/// Clears the session and callback, so later OnNext and OnSkip calls see a null session and
		/// return.
		/// </summary>
		public void Complete()
		{
			Destroy(_pageInstance);
			_bookSession.Complete();
			_bookSession = null;
			if (_completeCallback != null)
			{
				_completeCallback();
				_completeCallback = null;
			}
		}

		/// <summary>
		/// When the comic was skipped while the show animation ran, the page is hidden and the
		/// comic completed as soon as that animation ends.
		/// </summary>
		public void OnShowCompleteAnimation(Action next)
		{
			if (_bookSession.Skiped)
			{
				HideToComplete();
			}
			if (next != null)
			{
				next();
			}
		}

		private void HideToComplete()
		{
			SetNextButtonState(false);
			_pageInstance.PlayHide(delegate
			{
				ClearPage(_pageInstance);
				Complete();
			});
		}

		/// <summary>
		/// A skip that happens during a hide completes the comic instead of continuing to the
		/// callback, which would otherwise show the next page.
		/// </summary>
		public void OnHideCompleteAnimation(Action next)
		{
			if (_bookSession.Skiped)
			{
				Complete();
			}
			else if (next != null)
			{
				next();
			}
		}

		[UI.UIAction]
		public void OnSkip()
		{
			if (_bookSession == null || _bookSession.IsComplete())
			{
				return;
			}
			_bookSession.Skiped = true;
			SetInteractable(false);
			// A page in State.None is hidden at once; otherwise the animation callbacks above
			// react to the Skiped flag.
			if (_pageInstance.GetState() == ComicsPage.State.None)
			{
				HideToComplete();
			}
		}

		public void HideCurrentPage(Action callback)
		{
			SetNextButtonState(false);
			// With no page on screen, the callback runs straight away, which is how the first
			// Begin call reaches ShowNext.
			if (_pageInstance == null)
			{
				callback();
				return;
			}
			_pageInstance.PlayHide(delegate
			{
				ClearPage(_pageInstance);
				OnHideCompleteAnimation(callback);
			});
		}

		[UI.UIAction]
		public void OnNext()
		{
			if (_bookSession != null && !_bookSession.IsComplete())
			{
				// Example: a page shown at time 10.0 ignores taps until 11.0.
				if (Time.time - _lastShowPageTime < _onNextTimeBlocker)
				{
					return;
				}
				HideCurrentPage(ShowNext);
			}
		}

		private void ShowNext()
		{
			// Next returns false when no pages remain, which hides the current page and then calls
			// Complete.
			if (_bookSession.Next())
			{
				Show(_bookSession.GetPage(), delegate
				{
					OnShowCompleteAnimation(null);
				});
				ShowTapToContinue(_onNextTimeBlocker);
			}
			else
			{
				HideCurrentPage(Complete);
			}
		}

		public void Show(ComicsPage comicsPage, Action showComplete)
		{
			// Only one page instance may exist; ClearPage must null it before another page can be
			// shown.
			if (_pageInstance != null)
			{
				Debug.LogError("Do not forget to use ClearPage method before show");
				return;
			}
			_lastShowPageTime = Time.time;
			_pageInstance = InstantiateProxy.Inst(comicsPage.gameObject).GetComponent<ComicsPage>();
			Debug.LogFormat("Instantiate page {0}", comicsPage.name);
			AttachPageToRoot(_pageInstance, comicsPage);
			_pageInstance.PlayShow(showComplete);
		}

		public void ClearPage(ComicsPage comicsPage)
		{
			Destroy(comicsPage);
			_pageInstance = null;
		}

		/// <summary>
		/// Copies anchors and size from the source prefab and resets position and scale, so the
		/// instance lays out as the prefab does under _pageRoot.
		/// </summary>
		private void AttachPageToRoot(ComicsPage instance, ComicsPage source)
		{
			instance.transform.SetParent(_pageRoot);
			instance.transform.localScale = Vector3.one;
			RectTransform rectTransform = source.transform as RectTransform;
			RectTransform rectTransform2 = instance.transform as RectTransform;
			rectTransform2.anchorMin = rectTransform.anchorMin;
			rectTransform2.anchorMax = rectTransform.anchorMax;
			rectTransform2.sizeDelta = rectTransform.sizeDelta;
			rectTransform2.anchoredPosition = Vector2.zero;
		}

		private void Destroy(ComicsPage comicsPage)
		{
			if (comicsPage != null)
			{
				comicsPage.gameObject.SafeDestroy();
			}
		}
	}
}
