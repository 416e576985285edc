// Stand-in for Unity's constraints (UnityEngine.Animations): a PositionConstraint keeps its sources; while it is
// active and enabled, after each frame's LateUpdate it moves its transform to the weighted mean of the sources'
// positions, as the engine does (with no offset or axis locks, which the game does not set). The source list is
// copied on change, so an instantiated copy keeps its own.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    public sealed class PositionConstraint : Behaviour
    {
        private List<ConstraintSource> _sources = new List<ConstraintSource>();

        static PositionConstraint()
        {
            EngineLoop.LateTickers += ApplyAll;
        }

        public bool constraintActive { get; set; }

        public int sourceCount => _sources.Count;

        public int AddSource(ConstraintSource source)
        {
            _sources = new List<ConstraintSource>(_sources) { source };
            return _sources.Count - 1;
        }

        public void SetSource(int index, ConstraintSource source)
        {
            if (index < 0 || index >= _sources.Count) throw new System.ArgumentOutOfRangeException(nameof(index));
            _sources = new List<ConstraintSource>(_sources) { [index] = source };
        }

        private static void ApplyAll()
        {
            var constraints = GameObject.All.ToList().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.Components).OfType<PositionConstraint>().ToList();
            foreach (var constraint in constraints) constraint.Apply();
        }

        private void Apply()
        {
            if (!constraintActive || !enabled) return;
            var sum = Vector3.zero;
            var total = 0f;
            foreach (var source in _sources)
            {
                if (source.sourceTransform == null || source.weight <= 0f) continue;
                sum += source.sourceTransform.position * source.weight;
                total += source.weight;
            }
            if (total > 0f) transform.position = sum / total;
        }
    }
}
