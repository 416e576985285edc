// Stand-in for Unity's animation types: Animator and Animation keep the state they are told (playing state,
// parameters, triggers, speed) and animate nothing; AnimationCurve evaluates its keys for real.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Motion : Object { }

    public class AnimationClip : Motion
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public struct AnimatorStateInfo
    {
        internal int _hash; internal float _time, _length;
        public float speed => 1f;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
        private int _state; private float _stateTime;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            unchecked { int h = 0; foreach (var c in name) h = h * 31 + c; return h; }
        }

        public void Play(string stateName) => Play(StringToHash(stateName), -1, 0f);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer, float normalizedTime) { _state = stateNameHash; _stateTime = normalizedTime; }

        public void SetTrigger(string name) => _triggers.Add(StringToHash(name));
        public void SetTrigger(int id) => _triggers.Add(id);
        public void ResetTrigger(string name) => _triggers.Remove(StringToHash(name));
        public void SetBool(string name, bool value) => _parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => _parameters[id] = value;
        public void SetFloat(int id, float value) => _parameters[id] = value;
        public void Update(float deltaTime) => _stateTime += deltaTime * speed;
        public void Rebind() { _parameters.Clear(); _triggers.Clear(); _state = 0; _stateTime = 0f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { _hash = _state, _time = _stateTime, _length = 0f };

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            runtimeAnimatorController?.animationClips.Take(1).Select(c => new AnimatorClipInfo { clip = c, weight = 1f }).ToArray() ?? new AnimatorClipInfo[0];
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length => clip?.length ?? 0f;
    }

    public sealed class Animation : Behaviour, IEnumerable<AnimationState>
    {
        private readonly List<AnimationState> _states = new List<AnimationState>();
        private AnimationState _playing;

        public AnimationClip clip { get; set; }
        public bool isPlaying => _playing != null;

        public AnimationState this[string name] => _states.FirstOrDefault(s => s.name == name);

        public void AddClip(AnimationClip c, string newName) => _states.Add(new AnimationState { name = newName, clip = c });
        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null && clip != null && clip.name == animation) AddClip(clip, animation);
            _playing = this[animation];
            if (_playing != null) _playing.time = 0f;
            return _playing != null;
        }
        public void Stop() => _playing = null;
        public void Sample() { }
        public IEnumerator<AnimationState> GetEnumerator() => _states.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> _keys;

        public AnimationCurve(params Keyframe[] keys) { _keys = keys.OrderBy(k => k.time).ToList(); }
        public AnimationCurve() : this(new Keyframe[0]) { }


        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) =>
            new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var t = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        public int AddKey(Keyframe key)
        {
            _keys.Add(key);
            _keys = _keys.OrderBy(k => k.time).ToList();
            return _keys.IndexOf(key);
        }

        /// <summary>Cubic Hermite interpolation between the keys, clamped outside them.</summary>
        public float Evaluate(float time)
        {
            if (_keys.Count == 0) return 0f;
            if (time <= _keys[0].time) return _keys[0].value;
            var last = _keys[_keys.Count - 1];
            if (time >= last.time) return last.value;
            int i = 0;
            while (_keys[i + 1].time < time) i++;
            Keyframe a = _keys[i], b = _keys[i + 1];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                 + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}
