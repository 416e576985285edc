/*
 * Pulses a selected object. Each frame, one sine wave drives the root's scale between its starting
 * scale and that scale times the factor, and the sprites' color between two colors. Initialize
 * must run before the first Update, because Update uses the fields it sets. A time offset shared
 * by all instances keeps animations running together in phase. Destroying an instance restores the
 * starting scale and color.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using DG.Tweening;
using UnityEngine;

namespace Expeditions.Map
{
    public class SelectionAnimator : MonoBehaviour
    {
        /// <summary>
        /// Count of live instances and their shared time offset, both static across all animators.
        /// </summary>
        private static int _activeCount;
        private static float _delta;

        private List<SpriteRenderer> _renderers;

        private Color _from;
        private Color _to;
        private float _colorSpeed;

        private Vector3 _initialScale;
        private float _scale;

        private float GetTime => Time.time - _delta;

        private Color _initialColor = Color.white;
        private Transform _root;
        
        public void Initialize(Transform root, List<SpriteRenderer> spriteRenderers,
            Color from, Color to, float colorSpeed, float scale)
        {
            _root = root;
            
            _scale = scale;
            _renderers = spriteRenderers;

            _from = @from;
            _to = to;
            _colorSpeed = colorSpeed;

            if (_renderers.Any())
            {
                _initialColor = _renderers[0].color;
            }

            _initialScale = root.localScale;
        }

        void Update()
        {
            // The sine is mapped from -1..1 to 0..1, and the one value drives both scale and
            // color.
            var timePassed = (Mathf.Sin(GetTime * _colorSpeed) + 1) / 2;

            _root.localScale = _initialScale * Mathf.Lerp(1f, _scale, timePassed);

            foreach (SpriteRenderer spriteRenderer in _renderers)
            {
                spriteRenderer.color = Color.Lerp(_from, _to, timePassed);
            }
        }

        void Awake()
        {
            if (_activeCount == 0)
            {
                // Only the first instance of a group resets the offset, so its GetTime starts near
                // 1, and later instances follow the same phase.
                _delta = Time.time - 1;
            }
            
            _activeCount++;
        }

        void OnDestroy()
        {
            _activeCount--;
            ResetState();
        }

        private void ResetState()
        {
            _root.localScale = _initialScale;

            foreach (SpriteRenderer spriteRenderer in _renderers)
            {
                // Every sprite gets the first sprite's color as it was at Initialize.
                spriteRenderer.color = _initialColor;
            }
        }
    }
}
