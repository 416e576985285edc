using System;
using UnityEngine;

namespace Sounds
{
    /// <summary>An audio source the sound controller plays one clip on, with volume fades.</summary>
    public abstract class SoundObject : MonoBehaviour
    {
        public string key;

        protected SoundController Controller;
        protected AudioSource Source;

        private float _fadeFrom;
        private float _fadeTo;
        private float _fadeTime;
        private float _fadeElapsed = -1f;
        private Action _onFadeEnd;

        public void SetSoundController(SoundController controller)
        {
            Controller = controller;
        }

        public virtual void Init()
        {
            Source = GetComponent<AudioSource>();
            Source.playOnAwake = false;
            gameObject.SetActive(true);
        }

        /// <summary>The volume the source plays at when no fade is running.</summary>
        protected abstract float TargetVolume { get; }

        public void UpdateVolume(float value)
        {
            if (_fadeElapsed < 0f)
            {
                Source.volume = TargetVolume;
            }
        }

        public void StopSound()
        {
            _fadeElapsed = -1f;
            Source.Stop();
            OnStopped();
        }

        public void StopSoundWithFade(float fadeTime)
        {
            Fade(Source.volume, 0f, fadeTime, StopSound);
        }

        protected void Fade(float from, float to, float time, Action onEnd)
        {
            _fadeFrom = from;
            _fadeTo = to;
            _fadeTime = time;
            _fadeElapsed = 0f;
            _onFadeEnd = onEnd;
            Source.volume = from;
        }

        protected void CancelFade()
        {
            _fadeElapsed = -1f;
            _onFadeEnd = null;
        }

        /// <summary>Called once the sound has stopped: gives the object back to the controller.</summary>
        protected abstract void OnStopped();

        protected virtual void Update()
        {
            if (_fadeElapsed < 0f)
            {
                return;
            }

            _fadeElapsed += Time.unscaledDeltaTime;
            float t = _fadeTime > 0f ? Mathf.Clamp01(_fadeElapsed / _fadeTime) : 1f;
            Source.volume = Mathf.Lerp(_fadeFrom, _fadeTo, t);
            if (t >= 1f)
            {
                _fadeElapsed = -1f;
                var onEnd = _onFadeEnd;
                _onFadeEnd = null;
                onEnd?.Invoke();
            }
        }
    }
}
