/*
 * UI widget for Cryptex progress on a screen. It shows a progress bar, a timer, reward bubbles
 * placed along a track, and an animated lock state. Initialize reads the injection and model and
 * instantiates or toggles a bubble for each untaken reward. AnimateProgress and AnimateState then
 * play the point gain and the reward unlock. Touch plays a click animation, and the info button
 * reopens the intro popup.
 */
using System.Collections.Generic;
using UI.Components.Module;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Helpers;
using Utils;
using Utils.LocaleData;
using System;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace LoadableContent.Cryptex.UI
{
    public class CryptexModule : UIModule
    {
        public ProgressComponent Progress;
        public global::UI.Common.Timer.TimerComponentProxy TimerProxy;
        public GameObject InfoButton;
        public AnimationEventHandler AnimationHandler;
        public Animator Animator;
        public AssetReference Bubble;

        [SerializeField, FoldoutGroup("Reward", 0)] Transform Container;
        [SerializeField, FoldoutGroup("Reward", 0)] Transform Min;
        [SerializeField, FoldoutGroup("Reward", 0)] Transform Max;
        public List<CanvasRenderer> States;
        public List<Sprite> Icons;
        public List<float> Scales;
        CryptexModel _model;
        /// <summary>
        /// True while an unlock is pending or playing; it blocks Touch until the AnimateState
        /// handler clears it.
        /// </summary>
        bool _isAnimated;
        bool _isTouched;
        /// <summary>
        /// Bubbles keyed by reward index, filled in asynchronously as each instantiation completes.
        /// </summary>
        private readonly Dictionary<int, RewardBubble> _instances = new Dictionary<int, RewardBubble>();

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            var cryptexInjection = (CryptexModuleInjection) injection;
            _model = cryptexInjection.Model;
            _isAnimated = _model.StateChange;
            TimerProxy.Formatter = time => TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
            TimerProxy.Countdown(_model.GetTimer);

            InfoButton.gameObject.SetActive(cryptexInjection.Info);
            // In animated mode the bar starts one point behind, so AnimateProgress can tween it
            // forward. Example: 4 points of 10 gives 0.3 here, then 0.4 when animated.
            Progress.Set((float) (cryptexInjection.Animate ? (_model.Points - 1) : _model.Points) / _model.TotalPoints);
            for (int i = 0; i < _model.Rewards.Count; i++)
            {
                // Rewards with index at or above TakenCount get a bubble, and taken ones are
                // hidden. Icons and Scales are read by the same index, so they need at least as
                // many entries as Rewards.
                if (_model.TakenCount < i + 1)
                {
                    if (!_instances.ContainsKey(i))
                    {
                        var config = _model.Rewards[i];
                        var icon = Icons[i];
                        var scale = Scales[i];
                        // Copies the index so the async callback stores the bubble under the right
                        // key.
                        int sibling = i;
                        Bubble.InstantiateAsync(Container, false).Completed += operation =>
                        {
                            var bubble = operation.Result.GetComponent<RewardBubble>();
                            var transform = bubble.transform;
                            transform.SetSiblingIndex(sibling);
                            // Places the bubble at its threshold's fraction of the track. Example:
                            // 5 of 10 points puts it halfway between Min and Max.
                            transform.localPosition = Vector3.Lerp(Min.localPosition, Max.localPosition,
                                (float) config.Points / _model.TotalPoints);
                            bubble.Initialize(config.Items, scale);
                            bubble.SetIcon(icon);
                            _instances[sibling] = bubble;
                        };
                    }
                    else
                    {
                        _instances[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (_instances.ContainsKey(i))
                    {
                        _instances[i].gameObject.SetActive(false);
                    }
                }
            }

            Animator.gameObject.SetActive(false);
            // Starts at 1, so States[0] is never toggled here; only the object matching TakenCount
            // stays active.
            for (int i = 1; i < States.Count; i++)
            {
                States[i].gameObject.SetActive(i == _model.TakenCount);
            }
            Animator.gameObject.SetActive(true);
        }

        public void AnimateProgress()
        {
            Progress.Set((float) _model.Points / _model.TotalPoints, 1f);
        }

        /// <summary>
        /// Fades the bubble for the reward just reached over 0.5s, if it has a CanvasGroup. It then
        /// plays "State{n}" with n = TakenCount + 1, and the animation event clears _isAnimated and
        /// calls onComplete.
        /// </summary>
        public void AnimateState(Action onComplete)
        {
            var canvasGroup = _instances.ContainsKey(_model.TakenCount) 
                ? _instances[_model.TakenCount].gameObject.GetComponent<CanvasGroup>() 
                : null;
            if (canvasGroup != null)
            {
                DOTween.To(() => canvasGroup.alpha, value => canvasGroup.alpha = value, 0f, 0.5f);
            }

            AnimationHandler.Handler = () =>
            {
                _isAnimated = false;
                onComplete?.Invoke();
            };
            Animator.Play($"State{_model.TakenCount + 1}", -1, 0f);
        }

        #region UserActions
        [global::UI.UIAction]
        public void Touch()
        {
            if (_isTouched || _isAnimated)
                return;
            _isTouched = true;
            AnimationHandler.Handler = () => { _isTouched = false; };
            // Uses the next state's click clip while an unlock is pending, and otherwise the
            // current one.
            Animator.Play($"Click{(_model.StateChange ? _model.TakenCount + 1 : _model.TakenCount)}", -1, 0f);
        }

        [global::UI.UIAction]
        public void OnInfoClick()
        {
            _model.Show();
        }
        #endregion
    }
}
