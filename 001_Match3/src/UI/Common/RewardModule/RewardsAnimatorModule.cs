/*
 * Animates reward elements in from their current positions to the points of a layout pattern
 * chosen by reward count, then out to a per-reward target supplied by a getter. Callers run
 * Initialize and optionally AddDataTarget, then OnTweenIn and OnTweenInComplete, then OnTweenOut
 * and OnTweenOutComplete. Each start method raises the event system blocker count and each
 * complete method lowers it, so the two must be paired for input to unblock. Completion callbacks
 * fire once, and disabling the component clears the data, elements, pattern and callbacks.
 */
using System;
using System.Collections.Generic;
using Weldavo.Animation;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace UI.Common.RewardModule
{
    using System.Collections.Generic;
    using Weldavo.Core.Shaders;
    using Weldavo.Core.Common;
    using Weldavo.Core.Components.Buttons;
    using Weldavo.Sequencer;
    using Weldavo.Sequencer.Base;


    using Welrafen.MCMU.GD;
    using Welrafen.MCMU.Managers;

    using UI.Components.Module;


    using Weldavo.MiscMobile.Vibration;

    public class RewardsAnimatorModule : MonoBehaviour
    {
        [SerializeField] private List<Pattern> _patterns = new List<Pattern>();
        public Animator MainAnimator;
        public TransformLerpBehaviour TweenInLerpBehaviour, TweenOutLerpBehaviour;

        /// <summary>
        /// A layout for one reward count, where point i is where element i lands on tween-in.
        /// </summary>
        [Serializable]
        internal class Pattern
        {
            public List<Transform> Points = new List<Transform>();
        }
        
        public class RewardModel
        {
            public RewardType RewardType;
            public string RewardId;
        }
        
        private List<RewardModel>       _data;
        private List<MonoBehaviour>            _elements;
        private Pattern                 _pattern;
        private Action                  _tweenInCompleteCallback;
        private Action                  _tweenOutCompleteCallback;
        private Func<RewardModel, Transform> _targetGetter;

        private void OnDisable()
        {
            _data = null;
            _elements = null;
            _pattern = null;
            _tweenInCompleteCallback = null;
            _tweenOutCompleteCallback = null;
        }

        public void Initialize(Func<RewardModel, Transform> targetGetter, IEnumerable<Reward> rewards, List<MonoBehaviour> elements, Action onTweenInComplete, Action onTweenOutComplete)
        {
            _targetGetter = targetGetter;
            // Both lerp behaviours are stopped first so a tween left from earlier use doesn't keep
            // moving elements.
            DisabledAnimators();
            _elements = elements;
            _data = rewards.Select((reward, i) =>
            {
                RewardDescription rewardDescription = RewardHelper.GetRewardDescription(reward, RewardHelper.RewardDescriptionType.SHORT);
                return new RewardModel
                {
                    RewardId = rewardDescription.Id,
                    RewardType = rewardDescription.Type
                };
            }).ToList();
            // The pattern is picked for the initial count only; for example, three rewards need a
            // pattern with exactly three points, or _pattern stays null.
            _pattern = GetPattern(_data.Count);
            _tweenInCompleteCallback = onTweenInComplete;
            _tweenOutCompleteCallback = onTweenOutComplete;
        }
        
        /// <summary>
        /// Must follow Initialize, which creates _data; the pattern is not re-picked, so it needs a
        /// point for each added index before OnTweenIn.
        /// </summary>
        public void AddDataTarget(RewardModel model, MonoBehaviour target)
        {
            _data.Add(model);
            _elements.Add(target);
        }
        
        public void OnTweenIn()
        {
            DisabledAnimators();
            var list = new List<TransformLerpBehaviourModel>();
            for (var i = 0; i < _data.Count; i++)
            {
                var transform1 = _elements[i].transform;
                list.Add(new TransformLerpBehaviourModel(transform1, transform1.position, _pattern.Points[i]));
            }
            // With no rewards the behaviour stays disabled, yet the blocker is still raised below,
            // so OnTweenInComplete is still needed to lower it.
            if (list.Count > 0)
            {
                TweenInLerpBehaviour.Initialize(list);
                TweenInLerpBehaviour.enabled = true;
            }
            EventSystemController.IncreaseBlockerCount();
        }

        public void OnTweenInComplete()
        {
            _tweenInCompleteCallback?.Invoke();
            // Clearing after invoking means a repeat call won't run the callback again, though it
            // still lowers the blocker count each time.
            _tweenInCompleteCallback = null;
            DisabledAnimators();
            EventSystemController.DecreaseBlockerCount();
        }

        public void OnTweenOut()
        {
            DisabledAnimators();
            var list = new List<TransformLerpBehaviourModel>();
            for (var i = 0; i < _data.Count; i++)
            {
                // Each element starts from its position at this moment and heads to the transform
                // the getter returns for its reward model.
                list.Add(new TransformLerpBehaviourModel(_elements[i], _elements[i].transform.position, _targetGetter.Invoke(_data[i])));
            }
            if (list.Count > 0)
            {
                TweenOutLerpBehaviour.SetProgress(0);
                TweenOutLerpBehaviour.Initialize(list);
                TweenOutLerpBehaviour.enabled = true;
            }
            EventSystemController.IncreaseBlockerCount();
        }

        public void OnTweenOutComplete()
        {
            _tweenOutCompleteCallback?.Invoke();
            _tweenOutCompleteCallback = null;
            EventSystemController.DecreaseBlockerCount();
        }

        private void DisabledAnimators()
        {
            TweenInLerpBehaviour.enabled = false;
            TweenOutLerpBehaviour.enabled = false;
        }

        /// <summary>
        /// Returns the first pattern with exactly count points, or null when none matches.
        /// </summary>
        private Pattern GetPattern(int count) => _patterns.Find(p => p.Points.Count == count);

        /// <summary>
        /// Draws each pattern as a line through its points in list order, so four points give three
        /// segments; patterns with fewer than two points are skipped.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (_patterns == null)
            {
                return;
            }

            foreach (var element in _patterns)
            {
                if (element.Points == null || element.Points.Count < 2)
                {
                    continue;
                }

                for (var j = 0; j < element.Points.Count - 1; j++)
                {
                    var currentPoint = element.Points[j];
                    var nextPoint = element.Points[j + 1];
                    Gizmos.DrawLine(currentPoint.position, nextPoint.position);
                }
            }
        }
    }
}
