using UnityEngine;

namespace Sounds
{
    /// <summary>A music track: kept across scenes when asked, destroyed once stopped.</summary>
    public class SoundObjectMus : SoundObject
    {
        public bool IsStopping { get; private set; }

        protected override float TargetVolume
        {
            get { return Controller.MusicVolume; }
        }

        public void PlaySound(string musicKey, AudioClip clip, bool throughScenes, bool loopPlay)
        {
            Begin(musicKey, clip, throughScenes, loopPlay);
            Source.volume = TargetVolume;
            Source.Play();
        }

        public void PlaySoundWithFade(string musicKey, AudioClip clip, bool throughScenes, bool loopPlay, float fadeTime)
        {
            Begin(musicKey, clip, throughScenes, loopPlay);
            Source.Play();
            Fade(0f, TargetVolume, fadeTime, null);
        }

        private void Begin(string musicKey, AudioClip clip, bool throughScenes, bool loopPlay)
        {
            CancelFade();
            key = musicKey;
            IsStopping = false;
            Source.clip = clip;
            Source.loop = loopPlay;
            if (throughScenes)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        public new void StopSoundWithFade(float fadeTime)
        {
            IsStopping = true;
            base.StopSoundWithFade(fadeTime);
        }

        protected override void OnStopped()
        {
            IsStopping = true;
            Controller.RemoveMusic(this);
            Destroy(gameObject);
        }

        protected override void Update()
        {
            base.Update();
            if (!IsStopping && !Source.loop && !Source.isPlaying)
            {
                StopSound();
            }
        }
    }
}
