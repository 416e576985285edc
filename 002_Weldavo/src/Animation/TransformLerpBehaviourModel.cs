using UnityEngine;

namespace Weldavo.Animation
{
    /// <summary>One target of a TransformLerpBehaviour: what flies, from where, to where, and when.</summary>
    public class TransformLerpBehaviourModel
    {
        private readonly Vector3 _to;
        private readonly Transform _toTransform;

        public TransformLerpBehaviourModel(UnityEngine.Component target, Vector3 from, Vector3 to, TransformLerpTiming timing = null)
        {
            Target = target;
            From = from;
            _to = to;
            Timing = timing;
        }

        /// <summary>Flies to the transform's position, followed while it moves.</summary>
        public TransformLerpBehaviourModel(UnityEngine.Component target, Vector3 from, Transform to)
            : this(target, from, to.position)
        {
            _toTransform = to;
        }

        public UnityEngine.Component Target { get; }
        public Vector3 From { get; }
        public Vector3 To => _toTransform != null ? _toTransform.position : _to;
        public TransformLerpTiming Timing { get; }
    }
}
