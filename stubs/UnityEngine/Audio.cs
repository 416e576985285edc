// Stand-in for Unity's audio: AudioClip, AudioSource and AudioListener keep what they are given (clip, volume,
// loop, playing state) and play nothing; a clip that is not looping stops "playing" after its length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public bool LoadAudioData() => true;
    }

    public sealed class AudioSource : Behaviour
    {
        private float _startedAt = -1f;
        private bool _paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        public bool playOnAwake { get; set; } = true;
        public float time { get => _startedAt < 0 ? 0f : Time.unscaledTime - _startedAt; set => _startedAt = Time.unscaledTime - value; }
        public bool isPlaying => !_paused && _startedAt >= 0f && (loop || clip == null || time < clip.length);

        public void Play() { _startedAt = Time.unscaledTime; _paused = false; }
        public void Stop() { _startedAt = -1f; _paused = false; }
        public void Pause() => _paused = true;
        public void UnPause() => _paused = false;
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
