// Stand-in for GAF (GAF.Core.GAFBakedMovieClip, GAFInternal.Core: IGAFMovieClip, GAFWrapMode): an animated movie
// clip that draws nothing but keeps its state: playing or stopped, the current frame (advanced from Update at the
// clip's frame rate), the wrap mode; a clip playing Once stops at its last frame and raises on_stop_play.
// The clip's frames come from its GAF asset, which is not loaded here: frameCount and fps are serialized values.
using System;
using GAFInternal.Core;
using UnityEngine;

namespace GAFInternal.Core
{
    public interface IGAFMovieClip
    {
    }

    public enum GAFWrapMode
    {
        Once = 0,
        Loop = 1
    }
}

namespace GAF.Core
{
    public class GAFBakedMovieClip : MonoBehaviour, IGAFMovieClip
    {
        [SerializeField] private uint _frameCount = 1;
        [SerializeField] private float _fps = 30f;
        [SerializeField] private GAFWrapMode _wrapMode = GAFWrapMode.Loop;
        private uint _currentFrame = 1;
        private bool _playing;
        private float _frameTime;

        public event Action<IGAFMovieClip> on_stop_play;

        public void setAnimationWrapMode(GAFWrapMode wrapMode) => _wrapMode = wrapMode;

        public GAFWrapMode getAnimationWrapMode() => _wrapMode;

        /// <summary>The clip's length in seconds.</summary>
        public float duration() => _fps > 0f ? Math.Max(_frameCount, 1u) / _fps : 0f;

        public void play()
        {
            _playing = true;
        }

        public void stop()
        {
            if (!_playing) return;
            _playing = false;
            _frameTime = 0f;
            on_stop_play?.Invoke(this);
        }

        public void gotoAndPlay(uint frameNumber)
        {
            _currentFrame = Math.Min(Math.Max(frameNumber, 1u), Math.Max(_frameCount, 1u));
            _frameTime = 0f;
            play();
        }

        private void Update()
        {
            if (!_playing || _fps <= 0f) return;
            _frameTime += Time.deltaTime;
            var frameLength = 1f / _fps;
            while (_playing && _frameTime >= frameLength)
            {
                _frameTime -= frameLength;
                if (_currentFrame < Math.Max(_frameCount, 1u)) _currentFrame++;
                else if (_wrapMode == GAFWrapMode.Loop) _currentFrame = 1;
                else stop();
            }
        }
    }
}
