using UnityEngine;

namespace Sounds
{
    /// <summary>A sound effect one sender plays; back to the controller's pool when it ends or is stopped.</summary>
    public class SoundObjectSnd : SoundObject
    {
        public object sender;
        public bool isLooped;
        public bool isPaused;

        private float _volumeFactor = 1f;

        protected override float TargetVolume
        {
            get { return Controller.SoundVolume * _volumeFactor; }
        }

        public void PlaySound(object soundSender, string soundKey, AudioClip clip, bool loopPlay, float volumeFactor, float pitchFactor)
        {
            sender = soundSender;
            key = soundKey;
            isLooped = loopPlay;
            isPaused = false;
            _volumeFactor = volumeFactor;

            Source.clip = clip;
            Source.loop = loopPlay;
            Source.pitch = pitchFactor;
            Source.volume = TargetVolume;
            Source.Play();
        }

        public void UpdateVolumeFactor(float value)
        {
            _volumeFactor = value;
            UpdateVolume(Controller.SoundVolume);
        }

        public void Pause(float fadeTime)
        {
            isPaused = true;
            Fade(Source.volume, 0f, fadeTime, () => Source.Pause());
        }

        public void Unpause(float fadeTime)
        {
            isPaused = false;
            Source.UnPause();
            Fade(0f, TargetVolume, fadeTime, null);
        }

        /// <summary>Clears the object for its next sound, when it goes back to the pool.</summary>
        public void Reset()
        {
            sender = null;
            key = null;
            isLooped = false;
            isPaused = false;
            _volumeFactor = 1f;
            Source.clip = null;
            gameObject.SetActive(false);
        }

        protected override void OnStopped()
        {
            if (sender != null)
            {
                Controller.RemoveSound(this);
            }
        }

        protected override void Update()
        {
            base.Update();
            if (sender != null && !isLooped && !isPaused && !Source.isPlaying)
            {
                StopSound();
            }
        }
    }
}
