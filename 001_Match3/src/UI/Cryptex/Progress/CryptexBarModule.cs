/*
 * Cryptex progress bar. Initialize builds reward markers for unclaimed templates along the line
 * from _min to _max, sets the slider and timer, and shows the state graphic for the taken count.
 * After an Initialize with animate or change set, AnimateProgress and AnimateState play the step
 * to the current points and state. Touch plays a click clip only when nothing else is animating.
 * Disabling destroys the markers and drops the model.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Helpers;
using LoadableContent.CryptexGD;
using Offers;
using UI.Common.Timer;
using UnityEngine;
using UiReactive = UniRx.UI;
using UniRx;
using Utils;
using Utils.LocaleData;
using DG.Tweening;

namespace UI.Cryptex.Progress
{    
    public class CryptexBarModule : MonoBehaviour
    {
        public GameObject InfoButton;
        public TimerComponentProxy TimerProxy;
        public ProgressComponent ProgressBar;
        public CryptexBarItem ItemPrefab;
        public AnimationEventHandler AnimationHandler;
        public Animator Animator;

        public List<CryptexBarItem> Instancies = new List<CryptexBarItem>();

        [SerializeField] Transform _itemsRoot, _min, _max;
        public List<CanvasRenderer> States;
        /// <summary>
        /// Icons and Scales are indexed by template position, so each needs at least as many
        /// entries as the model has templates.
        /// </summary>
        public List<Sprite> Icons;
        public List<float> Scales;

        private CryptexModel _model;
        private UiBase _window;
        private bool _changed;
        /// <summary>
        /// _isAnimated starts equal to the change flag and blocks Touch until the AnimateState
        /// handler clears it; _isTouched blocks overlapping click clips.
        /// </summary>
        private bool _isAnimated;
        private bool _isTouched;          
                
        public void Initialize(GameSession gameSession, CryptexModel model, WindowUIBase window, bool animate, bool change = false)
        {
            Clear();

            _model = model;
            _window = window;
            _changed = change;
            _isAnimated = change;

            var templates = model.GetTemplate();
            // Max picks the template with the highest Points; for example, templates of 10, 20 and
            // 30 points give max 30.
            var max       = templates.Max(template => template.Points).Points;
            // With animate set, the bar starts one point behind: 15 points out of 30 shows 14/30,
            // about 0.47.
            var progress  = (float)(animate ? model.Points - 1 : model.Points) / max;

            SetTimer(model.GetTimerInSeconds);
            SetProgressBar(progress);

            GenerateItems(gameSession.GameData, max, templates);

            // Index 0 is never changed here; each state graphic from index 1 up is shown only when
            // its index equals TakenCount.
            for (int i = 1; i < States.Count; i++)
            {
                States[i].gameObject.SetActive(i == _model.TakenCount);
            }
        }
        

        public void AnimateProgress()
        {
            var max = _model.GetTemplate().Max(template => template.Points).Points;
            // Tweens to the real Points over one second, for example from 14/30 to 15/30.
            SetProgressBar((float)_model.Points / max, 1f);
        }

        public void AnimateState(Action onComplete)
        {

            var itemCanvasGroup = Instancies[0] != null ? Instancies[0].gameObject.GetComponent<CanvasGroup>() : null;

            if (itemCanvasGroup != null)
            {
                DOTween.To(() => itemCanvasGroup.alpha, value => itemCanvasGroup.alpha = value, 0f, 0.5f);
            }

            AnimationHandler.Handler = () =>
            {
                _isAnimated = false;
                onComplete?.Invoke();
            };
            // The handler is set before Play so the clip's animation event ends this step; with
            // one reward taken this plays State2.
            Animator.Play($"State{_model.TakenCount + 1}", -1, 0f);
        }

        public void Touch()
        {    
            if (!_isTouched && !_isAnimated)
            {
                _isTouched = true;
                AnimationHandler.Handler = () =>
                {
                    _isTouched = false;
                };
                // After a change the bar already shows the next state, so the click clip index is
                // shifted by one to match.
                Animator.Play($"Click{(_changed ? _model.TakenCount + 1 : _model.TakenCount)}", -1, 0f);
            }                  
        }

        #region Internal
        void OnDisable()
        {
            Clear();
            _model = null;
            _window = null;
        }

        void Clear()
        {
            if (Instancies != null)
            {
                foreach (var item in Instancies)
                {
                    // Clear also runs from Initialize, so re-initialising replaces the markers
                    // instead of adding duplicates.
                    item.gameObject.SafeDestroy();
                }
            }
            Instancies = new List<CryptexBarItem>();
        }

        void SetTimer(Func<long> countdown)
        {
            if (TimerProxy != null)
            {
                TimerProxy.Formatter = time => TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
                TimerProxy.Countdown(countdown);
            }
        }

        void SetProgressBar(float value, float duration = 0.0f)
        {
            if (ProgressBar != null)
            {
                if (duration <= 0.0f)
                {
                    ProgressBar.Set(value);
                }
                else
                {
                    ProgressBar.Set(value, duration);
                }                
            }
        }

        void GenerateItems(GameData gameData, int max, List<CryptexTemplate> templates)
        {
            for (int i = 0; i < templates.Count; i++)
            {                
                // Skips templates already taken: with TakenCount 1, only templates from index 1
                // onwards get a marker.
                if (_model.TakenCount < i + 1)
                {
                    var template = templates[i];
                    // A 20-point template with max 30 is placed two-thirds of the way from _min to
                    // _max.
                    var instance = GenerateItem((float)template.Points / max);
                    instance.Initialize(gameData, template.Rewards, Scales[i]);
                    instance.SetIcon(Icons[i]);
                }                
            }
        }

        CryptexBarItem GenerateItem(float state)
        {
            var position = GetPosition(state);
            var instance = ItemPrefab.Inst(position, Quaternion.identity, _itemsRoot);
            Instancies.Add(instance);
            // Each new marker moves before its siblings, so markers made earlier are drawn over
            // later ones.
            instance.transform.SetAsFirstSibling();
            return instance;
        }

        Vector3 GetPosition(float state)
        {
            return Vector3.Lerp(_min.position, _max.position, state);
        }
        #endregion

        #region UiCallbacks
        [UIAction]
        public void OnInfoClick()
        {
            // _model is null before Initialize and after OnDisable.
            if (_model == null)
            {
                return;
            }
            UIEventManager.OnEvent(new OpenCryptexInfoEvent(_model, _window));
        }
        #endregion
    }
}
