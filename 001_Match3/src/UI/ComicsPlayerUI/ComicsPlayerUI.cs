/*
 * Plays a comic loaded from Resources by id. Initialize instantiates the comic prefab under _root,
 * and Show scales it and starts playback. The timeline player's pause, resume and complete
 * callbacks toggle a continue view that gates OnNext. Each page can have its own music, which is
 * switched when the reader advances. Skipping or finishing stops the initial comic tracks, returns
 * to town music unless a dialogues window is visible, destroys the window and then runs the
 * completion callback. Initialize must come before Show, because Show uses the instantiated
 * player.
 */
using System;
using Weldavo.Core;
using Weldavo.Core.Common;
using Weldavo.Core.Helpers;
using Comics;
using Events.UIEvents;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ComicsPlayerUI
{
    public class ComicsPlayerUI : UiBase, IAlwaysVisibleUI, IExitGameBlocker
    {
        [SerializeField, InlineEditor] private ComicsTimelinePlayer _timelinePlayer;
        /// <summary>
        /// True only while the timeline is paused at a page break; OnNext reads it together with
        /// _completed.
        /// </summary>
        private bool _canContinue;
        private bool _completed;
        [SerializeField] private GameObject _continueView;
        [SerializeField] private Transform _root;
        [SerializeField] private CanvasScaler _canvasScaler;

        private Action _completeCallback;
        private Action<int> _skippedCallback;
        /// <summary>
        /// Zero-based page index. It selects the page music and is reported to the skip callback
        /// plus one.
        /// </summary>
        private int _currentPage = 0;
        private static string GetPath(string id)
        {
            // An id of intro, for example, gives Comics/Comics_intro.
            return "Comics/Comics_" + id;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // The instantiated comic is destroyed whenever the window is disabled, so showing the
            // window again needs a new Initialize.
            Clear();
        }

        private void Clear()
        {
            if (_timelinePlayer != null)
            {
                _timelinePlayer.gameObject.SafeDestroy();
            }
            _timelinePlayer = null;
        }

        private ComicsTimelinePlayer InstantiatePlayer(string id)
        {
            // Any comic created earlier is destroyed before another is loaded.
            Clear();
            var prefab = LoadPrefab(id);
            if (prefab == null)
            {
                return null;
            }
            var instantiated = InstantiateProxy.Inst(prefab, _root);
            instantiated.transform.Reset();
            return instantiated.GetComponent<ComicsTimelinePlayer>();
        }

        public static GameObject LoadPrefab(string id)
        {
            return ResourcesProxy.Load(GetPath(id)) as GameObject;
        }

        public UiBase Initialize(string id, Action<int> skippedCallback, Action completeCallback)
        {
            _skippedCallback = skippedCallback;
            _completeCallback = completeCallback;
            _timelinePlayer = InstantiatePlayer(id);
            if (_timelinePlayer == null)
            {
                // When the comic is missing, the completion callback still runs and the window
                // destroys itself, so the caller's flow goes on; the skip callback is not called.
                Debug.LogErrorFormat("Comics with id {0} was not found", id);
                completeCallback?.Invoke();
                Destroy();
            }
            return this;
        }

        public override bool Show()
        {
            var result = base.Show();
            _canvasGroup.alpha = 1f;
            UpdateScale();
            Play();
            return result;
        }

        [Button]
        private void UpdateScale()
        {
            _timelinePlayer.ComicsScaler.Set(_canvasScaler, _root);
        }

        [Button]
        public void Play()
        {
            // Both flags are reset and the continue view is hidden before the timeline starts.
            _completed = false;
            _canContinue = false;
            SetNextButtonState(false);
            TimelinePlay();
            // Completion shows the continue view and sets _completed, so the next OnNext closes
            // the window.
            _timelinePlayer.SetOnCompleteCallback((player) =>
                                                  {
                                                      _canContinue = false;
                                                      _completed = true;
                                                      SetNextButtonState(true);
                                                  });

            // A pause marks a page break: the continue view shows and OnNext may advance.
            _timelinePlayer.SetOnPauseCallback((player) =>
                                               {
                                                   SetNextButtonState(true);
                                                   _canContinue = true;
                                               });
            _timelinePlayer.SetOnResumeCallback((player) =>
                                                {
                                                    SetNextButtonState(false);
                                                    _canContinue = false;
                                                    UIEventManager.OnEvent(new PlaySound(AudioClipName.dialogues_next));
                                                });
            GameSession.SoundController.StopMusic(AudioClipName.town);
            // Town music stops and the music for _currentPage starts. Play does not reset
            // _currentPage.
            GameSession.SoundController.PlayMusic(_timelinePlayer.GetMusicAtStep(_currentPage));
        }

        public void TimelinePlay() => _timelinePlayer.Play();
        public void TimelinePause() => _timelinePlayer.Director.Pause();

        [Button]
        public void OnSkip()
        {
            // Reports the number of pages reached, so skipping on the first page passes 1.
            _skippedCallback?.Invoke(_currentPage + 1);
            UIEventManager.OnEvent(new PlaySound(AudioClipName.dialogues_next));
            CompleteWindow();
        }

        [Button]
        public void OnNext()
        {
            // Advances only while paused at a page break. The old track is stopped only when the
            // new page uses a different one, but PlayMusic is called either way.
            if (_canContinue)
            {
                var oldMusicID = _timelinePlayer.GetMusicAtStep(_currentPage);
                _timelinePlayer.Resume();
                _currentPage++;
                var newMusicID = _timelinePlayer.GetMusicAtStep(_currentPage);
                if (newMusicID != oldMusicID)
                {
                    GameSession.SoundController.StopMusic(oldMusicID);
                }
                GameSession.SoundController.PlayMusic(newMusicID);
            }

            // _canContinue is false after completion, so only this branch runs then, and the tap
            // closes the window.
            if (_completed)
            {
                CompleteWindow();
            }
        }

        private void CompleteWindow()
        {
            GameSession.SoundController.StopMusic(AudioClipName.music_comics_initial_1);
            GameSession.SoundController.StopMusic(AudioClipName.music_comics_initial_2);
            GameSession.SoundController.StopMusic(AudioClipName.music_comics_initial_3);
            // Town music resumes only when no dialogues window exists or it is hidden; otherwise
            // the dialogues music keeps playing.
            if (UiManager.GetUI<DialoguesUI.DialoguesUI>(false) == null || !UiManager.GetUI<DialoguesUI.DialoguesUI>(false).IsVisible())
            {
                GameSession.SoundController.StopMusic(AudioClipName.music_dialogues);
                GameSession.SoundController.PlayMusic(AudioClipName.town, true);
            }
            // The window is destroyed before the completion callback is invoked.
            Destroy();
            _completeCallback?.Invoke();
        }

        private void SetNextButtonState(bool state)
        {
            _continueView.gameObject.SetActive(state);
        }
    }
}
