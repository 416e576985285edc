/*
 * Plays a PlayableDirector timeline in segments taken from a ComicsTimelinePlayerTimings asset,
 * pausing between segments. Play rewinds the director, copies the parts into a queue and starts
 * the first one. A coroutine seeks to each part's start, waits its duration, then calls OnPause if
 * parts remain, or OnComplete if none do. Resume continues with the next queued part. For parts
 * (0,2) and (2,5), Play pauses after 2 seconds, and Resume seeks to 2 and completes after 3 more.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Playables;

namespace Comics
{
	public class ComicsTimelinePlayer : MonoBehaviour
	{
		[Serializable]
		public class MusicByStep
		{
			public int step;

			public AudioClipName clip;
		}

		private enum State
		{
			None = 0,
			Playing = 1,
			Paused = 2,
			Complete = 3
		}

		/// <summary>
		/// Only written, to track the current phase.
		/// </summary>
		private State _state;

		public ComicsScaler ComicsScaler;

		[SerializeField]
		[InlineEditor(InlineEditorModes.GUIOnly, InlineEditorObjectFieldModes.Boxed)]
		private ComicsTimelinePlayerTimings _timings;

		private Queue<ComicsTimelinePlayerTimings.Part> _queue;

		public PlayableDirector Director;

		private Action<ComicsTimelinePlayer> _onResume;

		private Action<ComicsTimelinePlayer> _onPause;

		private Action<ComicsTimelinePlayer> _onComplete;

		[SerializeField]
		private List<MusicByStep> _musicByStep;

		/// <summary>
		/// Waits in real seconds for EndTime minus StartTime; it does not read the director's time
		/// to decide when the part ends.
		/// </summary>
		private IEnumerator Timer(ComicsTimelinePlayerTimings.Part part)
		{
			Director.time = part.StartTime;
			yield return new WaitForSeconds(part.EndTime - part.StartTime);
			if (_queue.Count > 0)
			{
				OnPause();
			}
			else
			{
				OnComplete();
			}
		}

		private void StartTimer()
		{
			// Dequeue throws on an empty queue, so Play needs at least one part and Resume needs a
			// part still queued.
			ComicsTimelinePlayerTimings.Part part = _queue.Dequeue();
			StartCoroutine(Timer(part));
		}

		[Button]
		public void Play()
		{
			Director.time = 0.0;
			Director.Play();
			_state = State.Playing;
			// A fresh copy each time, so replaying starts again from the first part without
			// changing the asset's list.
			_queue = new Queue<ComicsTimelinePlayerTimings.Part>(_timings.Parts);
			StartTimer();
		}

		[Button]
		public void Resume()
		{
			Director.Resume();
			CallOnResume();
			_state = State.Playing;
			StartTimer();
		}

		[Button]
		public void OnPause()
		{
			Director.Pause();
			CallOnPause();
			_state = State.Paused;
		}

		[Button]
		public void OnComplete()
		{
			Director.Pause();
			CallOnComplete();
			_state = State.Complete;
		}

		public void SetOnResumeCallback(Action<ComicsTimelinePlayer> callback)
		{
			_onResume = callback;
		}

		public void SetOnPauseCallback(Action<ComicsTimelinePlayer> callback)
		{
			_onPause = callback;
		}

		public void SetOnCompleteCallback(Action<ComicsTimelinePlayer> callback)
		{
			_onComplete = callback;
		}

		private void CallOnResume()
		{
			if (_onResume != null)
			{
				_onResume(this);
			}
		}

		private void CallOnPause()
		{
			if (_onPause != null)
			{
				_onPause(this);
			}
		}

		private void CallOnComplete()
		{
			if (_onComplete != null)
			{
				_onComplete(this);
			}
		}

		/// <summary>
		/// Returns the clip of the first entry whose step matches, or music_dialogues when the list
		/// is null or has no match.
		/// </summary>
		public AudioClipName GetMusicAtStep(int step)
		{
			if (_musicByStep == null)
			{
				return AudioClipName.music_dialogues;
			}
			MusicByStep musicByStep = _musicByStep.FirstOrDefault((MusicByStep a) => a.step == step);
			if (musicByStep != null)
			{
				return musicByStep.clip;
			}
			return AudioClipName.music_dialogues;
		}
	}
}
