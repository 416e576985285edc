// Stand-in for Unity's Playables (UnityEngine.Playables): a PlayableDirector keeps its time and play state; while
// playing, its time advances from the engine loop by the frame's time times the root playable's speed. Evaluate
// draws nothing (no timeline is shown here). PlayableBehaviour is the base of the game's playable behaviours.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        private static readonly List<PlayableDirector> _playing = new List<PlayableDirector>();
        private bool _isPlaying;

        static PlayableDirector()
        {
            EngineLoop.Tickers += Tick;
        }

        public double time { get; set; }

        public PlayableGraph playableGraph => new PlayableGraph(this);

        internal double Speed { get; set; } = 1.0;

        public void Play()
        {
            Speed = 1.0;
            SetPlaying(true);
        }

        public void Pause() => SetPlaying(false);

        public void Resume() => SetPlaying(true);

        /// <summary>Applies the timeline at the current time; nothing is drawn here.</summary>
        public void Evaluate() { }

        private void SetPlaying(bool playing)
        {
            _isPlaying = playing;
            if (playing && !_playing.Contains(this)) _playing.Add(this);
            else if (!playing) _playing.Remove(this);
        }

        private static void Tick()
        {
            foreach (var director in _playing.ToArray())
            {
                if (!director) { _playing.Remove(director); continue; }
                if (director.isActiveAndEnabled && director._isPlaying) director.time += Time.deltaTime * director.Speed;
            }
        }
    }

    public struct PlayableGraph
    {
        private readonly PlayableDirector _director;

        internal PlayableGraph(PlayableDirector director)
        {
            _director = director;
        }

        public Playable GetRootPlayable(int index) => new Playable(_director);
    }

    public struct Playable
    {
        private readonly PlayableDirector _director;

        internal Playable(PlayableDirector director)
        {
            _director = director;
        }

        public void SetSpeed(double value)
        {
            if (_director != null) _director.Speed = value;
        }
    }

    public abstract class PlayableBehaviour
    {
    }
}
