/*
 * Animates reward elements in two phases. Initialize maps each reward to a RewardModel and picks
 * the layout pattern whose point count equals the reward count. OnTweenIn lerps element i to
 * pattern point i, and OnTweenOut lerps each element to the transform the target getter returns
 * for its reward. Each tween start raises the EventSystemController blocker count and the matching
 * complete method lowers it, so every OnTweenIn or OnTweenOut needs its complete call. Completion
 * callbacks run at most once per Initialize, and OnDisable drops the per-run state.
 */
using System;
using System.Collections.Generic;
using Weldavo.Animation;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Welrafen.MCMU.GD;
using UnityEngine;

namespace UI.Common.Rewards
{
    public class RewardsAnimatorModule : MonoBehaviour
    {
        #region Models
        
        /// <summary>
        /// GetPattern matches a serialized layout by its number of points, so each pattern serves
        /// one reward count.
        /// </summary>
        [Serializable]
        internal class Pattern
        {
            public List<Transform> Points = new List<Transform>();
        }

        /// <summary>
        /// Reward id and type parsed from game data; the target getter receives this to choose
        /// where the reward flies.
        /// </summary>
        public class RewardModel
        {
            public RewardType RewardType;
            public string RewardId;
        }
        
        #endregion

        #region Fields
        
        public Animator MainAnimator;
        public TransformLerpBehaviour TweenInLerpBehaviour;
        public TransformLerpBehaviour TweenOutLerpBehaviour;

        private List<RewardModel> _data;
        /// <summary>
        /// Indexed in step with _data, so it must hold at least as many elements as there are
        /// rewards.
        /// </summary>
        private List<MonoBehaviour> _elements;
        private Pattern _pattern;
        private Action _tweenInCompleteCallback;
        private Action _tweenOutCompleteCallback;
        private Func<RewardModel, Transform> _targetGetter;

        [SerializeField]
        private List<Pattern> _patterns = new List<Pattern>();
        
        #endregion

        #region LLAPI

        /// <summary>
        /// Clears the per-run state so the next Initialize starts fresh.
        /// </summary>
        private void OnDisable()
        {
            _data = null;
            _elements = null;
            _pattern = null;
            _tweenInCompleteCallback = null;
            _tweenOutCompleteCallback = null;
        }
        
        #endregion
        
        #region API

        public void Initialize(Func<RewardModel, Transform> targetGetter, GameSession gameSession, List<Reward> rewards, 
            List<MonoBehaviour> elements, Action onTweenInComplete, Action onTweenOutComplete)
        {
            _targetGetter = targetGetter;
            // Stops any lerp still running from a previous run before the new data is set.
            DisabledAnimators();
            _elements = elements;
            _data = rewards.Select((reward, i) =>
            {
                // Each reward is described with the SHORT description type and the 90 passed here;
                // only the parsed Id and Type are kept.
                var parsed = RewardHelper.GetRewardDescription(gameSession.GameData, reward,
                    RewardHelper.RewardDescriptionType.SHORT, 90);

                return new RewardModel
                {
                    RewardId = parsed.Id,
                    RewardType = parsed.Type
                };
            }).ToList();

            // Find returns null when no serialized pattern has exactly _data.Count points; three
            // rewards need a pattern with three Transforms.
            _pattern = GetPattern(_data.Count);
            
            _tweenInCompleteCallback = onTweenInComplete;
            _tweenOutCompleteCallback = onTweenOutComplete;
        }

        private void DisabledAnimators()
        {
            TweenInLerpBehaviour.enabled = false;
            TweenOutLerpBehaviour.enabled = false;
        }

        public void OnTweenIn()
        {
            DisabledAnimators();
            var tweenList = new List<TransformLerpBehaviourModel>();
            for (var i = 0; i < _data.Count; i++)
            {
                var element = _elements[i];
                var transform = element.transform;
                // Each element starts where it is now and ends at the pattern point with the same
                // index.
                tweenList.Add(new TransformLerpBehaviourModel(transform, transform.position, _pattern.Points[i]));
            }

            TweenInLerpBehaviour.Initialize(tweenList);
            TweenInLerpBehaviour.enabled = true;
            
            EventSystemController.IncreaseBlockerCount();
        }

        public void OnTweenInComplete()
        {
            // Cleared after invoking, so a second completion call does not run the callback again.
            _tweenInCompleteCallback?.Invoke();
            _tweenInCompleteCallback = null;
            DisabledAnimators();
            
            EventSystemController.DecreaseBlockerCount();
        }
        
        public void OnTweenOut()
        {
            DisabledAnimators();
            var tweenList = new List<TransformLerpBehaviourModel>();
            for (var i = 0; i < _data.Count; i++)
            {
                tweenList.Add(new TransformLerpBehaviourModel(_elements[i], _elements[i].transform.position, _targetGetter(_data[i])));
            }
            
            // Progress is reset to 0 so the out tween starts from the beginning even if the
            // behaviour ran before.
            TweenOutLerpBehaviour.SetProgress(0);
            TweenOutLerpBehaviour.Initialize(tweenList);
            TweenOutLerpBehaviour.enabled = true;
            
            EventSystemController.IncreaseBlockerCount();
        }

        public void OnTweenOutComplete()
        {
            _tweenOutCompleteCallback?.Invoke();
            _tweenOutCompleteCallback = null;
            
            // Unlike OnTweenInComplete, this does not disable the lerp behaviours.
            EventSystemController.DecreaseBlockerCount();
        }
        
        #endregion
        
        #region Private methods

        private Pattern GetPattern(int count)
        {
            return _patterns.Find(p => p.Points.Count == count);
        }
        
        #endregion
        
        #region Editor

        private void OnDrawGizmos()
        {
            if (_patterns == null)
                return;

            foreach (var pattern in _patterns)
            {
                // Patterns with fewer than two points have no segment to draw; the others are
                // drawn as lines joining consecutive points in order.
                if (pattern.Points != null && pattern.Points.Count >= 2)
                {
                    for (int i = 0; i < pattern.Points.Count - 1; i++)
                    {
                        var from = pattern.Points[i];
                        var to = pattern.Points[i + 1];
                        Gizmos.DrawLine(from.position, to.position);
                    }
                }
            }
        }
        #endregion
    }
}
