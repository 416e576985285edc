/*
 * Lives counter widget. Initialize creates a LivesTimer over the saved lives state and a
 * one-second UniRx interval. Each tick, each LivesCountChangedEvent and each inspector test button
 * re-reads the lives state. The refresh toggles the infinite-lives view, writes the count and
 * updates the timer. Disabling disposes the interval and drops the timer, so Initialize must run
 * again before the widget can refresh.
 */
using System;
using Weldavo.Core;
using Weldavo.Core.Extensions.UnityExtentions;
using Weldavo.Core.Helpers;
using Weldavo.Core.Fields;
using Weldavo.Core.Interfaces;
using Assets.Scripts.UI.Widgets;
using Events.UIEvents;
using Events.UIEvents.Town;
using UnityEngine;
using UnityEngine.UI;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core.ComponentProxy.Common.Text;
using Sirenix.OdinInspector;
using UniRx;
using Utils.LocaleData;

namespace UI.Widgets.Lives
{
    public class LivesWidgetUI : WidgetBase, IValidatable
    {
        public ComponentField Count;
        public LocalizedTextModule TimerLocalizer;
        
        [SerializeField] GameObject _liveInfinity;
        [SerializeField] GameObject _livesAmount;

        int _livesCount;

        IDisposable _livesRestoreTimer;
        LivesTimer _timer;

        #region UiCallbacks
        public void OnClick()
        {
            UIEventManager.OnEvent(new OpenGetLivesEvent());
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click, 1f));
        }
        #endregion

        #region Initializaer
        public void Initialize()
        {
            _timer = new LivesTimer(GameSession.PlayerProgress.LivesState, TimerLocalizer);

            // The null check stops repeated Initialize calls from stacking intervals; only
            // DestroyTimer resets it.
            if (_livesRestoreTimer == null)
            {
                _livesRestoreTimer = Observable.Interval(TimeSpan.FromSeconds(1)).Subscribe(OnLivesTikTakHandler);
            }
            
            // Refreshes at once so the widget is correct before the first tick, one second later.
            UpdateLivesUi();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            DestroyTimer();
        }

        public void UpdateCount(int count)
        {
            // ITextable is fetched from the Count field on each call; OnValidate checks that this
            // binding exists on this object.
            Count.Get<ITextable>().text = count.ToString();
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            // Every other UI event is ignored once the base handler has seen it.
            if (!(e is LivesCountChangedEvent))
            {
                return;
            }
            UpdateLivesUi();
        }
        #endregion

        #region IValidatableImpl
        public void OnValidate()
        {
            Count.ValidateField<ITextable>(gameObject);
        }
        #endregion

        #region ImplPrivate
        private void UpdateInfinityState()
        {
            var isInfinityState = GameSession.PlayerProgress.LivesState.IsInfiniteLives();
            _liveInfinity.gameObject.SetActive(isInfinityState);
            _livesAmount.gameObject.SetActive(!isInfinityState);
        }

        void OnLivesTikTakHandler(long obj)
        {
            UpdateLivesUi();
        }

        void UpdateLivesUi()
        {
            UpdateInfinityState();
            // The count is still written while the amount view is hidden by the infinite state.
            UpdateCount(GameSession.PlayerProgress.LivesState.GetCurrentLives(false));
            _timer.Update();
        }

        private void DestroyTimer()
        {
            if (_livesRestoreTimer != null)
            {
                // Disposing ends the subscription; nulling it lets the next Initialize create a
                // new one.
                _livesRestoreTimer.Dispose();
                _livesRestoreTimer = null;
            }

            _timer = null;
        }
        #endregion Methods

        #region DesignerTestMethodsODIN
        /// <summary>
        /// Odin Inspector button that adds one life and refreshes, for testing from the inspector.
        /// </summary>
        [Button]
        void AddLife()
        {
            GameSession.PlayerProgress.LivesState.AddLives(1);
            UpdateLivesUi();
        }


        /// <summary>
        /// Inspector test button that removes one life and refreshes.
        /// </summary>
        [Button]
        void ConsumeLife()
        {
            GameSession.PlayerProgress.LivesState.RemoveOneLife();
            UpdateLivesUi();
        }

        #endregion
    }
}
