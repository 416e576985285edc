/*
 * Moves a set of element transforms from where they stood at setup to the points of a serialized
 * layout pattern, driven by a progress value from outside. Initialize captures start and end
 * positions and a player from LerpSettings. SetProgress replays every element at the given
 * progress. Deinitialize, which also runs on disable, drops all of it, so Initialize must run
 * again after re-enabling.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Weldavo.Sequencer.Abstract.TransformLerp;
using UnityEngine;

namespace UI.Common.RewardModule
{
    public class ElementsAnimator : MonoBehaviour
    {
        [SerializeField] private List<RewardsAnimatorModule.Pattern> _patterns = new List<RewardsAnimatorModule.Pattern>();
        
        private bool                               _initialized;
        private int                                _count;
        private Transform[]                        _list;
        private Vector3[]                          _fromPositions, _toPositions;
        private TransformLerpSettingsPlayerBase    _player;
        
        public TransformLerpSettings LerpSettings;

        public void Initialize(Transform[] elements)
        {
            _count = elements.Length;
            _list = elements;
            // The first pattern whose point count equals the element count is used, so the start
            // and target arrays share indices; with no match, the target positions are not
            // assigned here.
            var pattern = _patterns.Find(p => p.Points.Count == _count);
            // Start positions are world positions read once here, so later moves of the elements
            // don't change them.
            _fromPositions = elements.Select((transform1, i) => transform1.position).ToArray();
            if (pattern != null)
            {
                _toPositions = pattern.Points.Select((transform1, i) => transform1.position).ToArray() ;
            }

            _player = LerpSettings.GetPlayer();
            _initialized = true;
        }

        public void SetProgress(float progress)
        {
            if (!_initialized)
            {
                return;
            }

            if (_player == null)
            {
                return;
            }

            // Without a matching pattern, SetProgress moves nothing.
            if (_toPositions == null)
            {
                return;
            }
            for (int i = 0; i < _list.Length; i++)
            {
                var target = _list[i];
                var from = _fromPositions[i];
                var to = _toPositions[i];
                _player.Play(target, from, to, progress);
            }
        }

        private void OnDisable()
        {
            Deinitialize();
        }

        public void Deinitialize()
        {
            _initialized = false;
            _count = -1;
            _list = null;
            _fromPositions = null;
            _toPositions = null;
            _player = null;
        }
    }
}
