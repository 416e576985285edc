/*
 * Shows the player's lives as either a count or an infinity marker, plus a timer text. The timer
 * shows the time left on infinite lives, the time to the next life, or a full label. Initialize
 * stores the click callback and lives state, builds a LivesTimer bound to TimerLocalizer, and
 * starts a one-second interval that refreshes the whole panel. Lives-count-changed UI events
 * trigger the same refresh. Disabling the object disposes the interval and drops the timer, so
 * Initialize must run again before updates resume.
 */
using System;
using Weldavo.Core.ComponentProxy.Common.Text;
using Events.UIEvents;
using TMPro;
using UI.Widgets;
using UnityEngine;
using UniRx;
using Utils;
using Utils.LocaleData;

namespace UI.Widgets.Lives
{
    public class LifeWidgetUI : WidgetPanel
    {
        public TextMeshProUGUI Count;
        public LocalizedTextModule TimerLocalizer;

        private int _livesCount;

        [SerializeField] private GameObject _liveInfinity;
        [SerializeField] private GameObject _livesAmount;

        /// <summary>
        /// Supplied by the caller through Initialize; OnClick does nothing until it is set.
        /// </summary>
        private Action _onLivesClick;
        private IDisposable _livesRestoreTimer;
        private LivesTimer _timer;

        private LivesState _livesState;

        public void OnClick()
        {
            _onLivesClick?.Invoke();
        }

        public void Initialize(Action onLivesClick, LivesState livesState)
        {
            _onLivesClick = onLivesClick;
            _livesState = livesState;
            _timer = new LivesTimer(_livesState, TimerLocalizer);

            // The null check stops a second interval from stacking when Initialize runs again
            // while the first subscription is alive. After OnDisable the field is null, so a new
            // interval starts.
            if (_livesRestoreTimer == null)
            {
                _livesRestoreTimer = Observable.Interval(TimeSpan.FromSeconds(1)).Subscribe(OnLivesTikTakHandler);
            }

            // Refreshes at once so the panel does not wait up to one second for the first tick.
            UpdateLivesUi();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            DestroyTimer();
        }

        public void UpdateCount(int count)
        {
            Count.text = count.ToString();
        }
        
        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            // Other event types are ignored; only LivesCountChangedEvent leads to a refresh.
            if (!(e is LivesCountChangedEvent)) return;
            UpdateLivesUi();
        }

        private void UpdateInfinityState()
        {
            // The infinity marker and the count object are always toggled opposite to each other.
            var isInfinity = _livesState.IsInfiniteLives();
            _liveInfinity.gameObject.SetActive(isInfinity);
            _livesAmount.gameObject.SetActive(!isInfinity);
        }


        private void OnLivesTikTakHandler(long obj)
        {
            UpdateLivesUi();
        }

        /// <summary>
        /// The steps run in order: marker visibility, count text, then timer text. The count is
        /// written even while infinite lives show, although its object is hidden then.
        /// </summary>
        private void UpdateLivesUi()
        {
            UpdateInfinityState();

            UpdateCount(_livesState.GetCurrentLives(false));

            // _timer is null after DestroyTimer, so a later event still refreshes the count but
            // skips the timer text.
            _timer?.Update();
        }

        private void DestroyTimer()
        {
            if (_livesRestoreTimer != null)
            {
                _livesRestoreTimer.Dispose();
                _livesRestoreTimer = null;
            }

            _timer = null;
        }

        /// <summary>
        /// Inspector button that adds one life and refreshes at once, without waiting for the next
        /// tick.
        /// </summary>
        [Sirenix.OdinInspector.Button]
        private void AddLife()
        {
            _livesState.AddLives(1);
            UpdateLivesUi();
        }

        /// <summary>
        /// Inspector button that removes one life and refreshes the panel at once.
        /// </summary>
        [Sirenix.OdinInspector.Button]
        private void ConsumeLife()
        {
            _livesState.RemoveOneLife();
            UpdateLivesUi();
        }
    }

    /// <summary>
    /// Formats the lives timer text into a LocalizedTextModule from the state read on each Update
    /// call. It keeps no state of its own between calls.
    /// </summary>
    public class LivesTimer
    {
        private readonly LocalizedTextModule _localizedTextModule;
        private readonly LivesState _livesState;

        public LivesTimer(LivesState livesState, LocalizedTextModule localizedTextModule)
        {
            _livesState = livesState;
            _localizedTextModule = localizedTextModule;
        }

        private void SetTimer(long ticksToNextLife)
        {
            var text = GetText(ticksToNextLife);
            
            _localizedTextModule.OverrideText(text);
        }
        
        /// <summary>
        /// Converts ticks to seconds and drops the fraction through the long cast before
        /// formatting. For example, 12,345,678,901 ticks is 1234.5678901 seconds and is formatted
        /// as 1234 seconds.
        /// </summary>
        public static string GetText(long ticksToNextLife)
        {
            return  TimeFormat.SecondsToDurationTimer72Hour((long)TimeSpan.FromTicks(ticksToNextLife).TotalSeconds).Localize();
        }

        private void SetTimerAsFull()
        {
            _localizedTextModule.UpdateKey("live_panel.full");
        }

        /// <summary>
        /// The checks run in priority order. Infinite lives win first. Next comes a pending
        /// restore, where -1 from GetTicksLeftToNextLife means there is none. The full label is set
        /// only when neither applies.
        /// </summary>
        public void Update()
        {
            if (_livesState.IsInfiniteLives())
            {
                SetTimer(_livesState.GetTicksInfiniteLives());
               
                return;
            }

            var ticksToNextLife = _livesState.GetTicksLeftToNextLife();
            if (ticksToNextLife != -1)
            {
                SetTimer(ticksToNextLife);
                return;
            }

            SetTimerAsFull();
        }
    }
}
