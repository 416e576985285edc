using Weldavo.Sequencer.Abstract.TransformLerp;
using UnityEngine;

namespace Weldavo.Animation
{
    /// <summary>
    /// Plays a TransformLerpSettings on one target: position along the position curve, rotation and scale
    /// relative to the target's own ones at the first state played, then the settings' modules (alpha...).
    /// </summary>
    public class TransformLerpSettingsPlayer : TransformLerpSettingsPlayerBase
    {
        private readonly TransformLerpSettings _settings;

        private Transform _started;
        private Quaternion _startRotation;
        private Vector3 _startScale;

        public TransformLerpSettingsPlayer(TransformLerpSettings settings)
        {
            _settings = settings;
        }

        public override void Play(UnityEngine.Component target, Vector3 from, Vector3 to, float state)
        {
            if (target == null)
            {
                return;
            }

            var transform = target.transform;
            if (_started != transform)
            {
                _started = transform;
                _startRotation = transform.localRotation;
                _startScale = transform.localScale;
            }

            state = Mathf.Clamp01(state);

            transform.position = _settings.Position != null
                ? _settings.Position.Lerp(state, from, to)
                : Vector3.Lerp(from, to, state);

            if (_settings.Rotation != null)
            {
                transform.localRotation = _startRotation * Quaternion.Euler(0, 0, _settings.Rotation.Lerp(state));
            }

            if (_settings.Scale != null)
            {
                transform.localScale = Vector3.Scale(_startScale, _settings.Scale.Lerp(state));
            }

            if (_settings.Modules == null)
            {
                return;
            }

            foreach (var module in _settings.Modules)
            {
                if (module != null)
                {
                    module.Lerp(state, target);
                }
            }
        }
    }
}
