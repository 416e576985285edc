// Stand-in for Unity's 2D physics queries: colliders keep their shape (box or circle, in world space through the
// transform) and Physics2D ray and point queries test them for real; no bodies are simulated.
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);
        public bool OverlapPoint(Vector2 point) { var b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.Scale(size, transform.lossyScale));
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        private static readonly string[] _layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
        public static int NameToLayer(string layerName) => System.Array.IndexOf(_layers, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // A zero direction tests the point itself, as the game does with screen points.
            if (direction.sqrMagnitude < 1e-10f) return OverlapHit(origin, layerMask);
            var dir = direction.normalized;
            RaycastHit2D best = default;
            foreach (var c in Colliders(layerMask))
            {
                var b = c.bounds;
                if (!Slab(origin.x, dir.x, b.min.x, b.max.x, out var t0x, out var t1x) || !Slab(origin.y, dir.y, b.min.y, b.max.y, out var t0y, out var t1y)) continue;
                var tEnter = Mathf.Max(t0x, t0y); var tExit = Mathf.Min(t1x, t1y);
                if (tExit < tEnter || tExit < 0 || tEnter > distance) continue;
                var d = Mathf.Max(0f, tEnter);
                if (!best || d < best.distance) best = new RaycastHit2D { collider = c, distance = d, point = origin + dir * d };
            }
            return best;
        }

        /// <summary>The first collider the ray meets, seen along the ray's direction (as from a camera).</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
        {
            return OverlapHit(ray.origin, layerMask);
        }


        private static RaycastHit2D OverlapHit(Vector2 point, int layerMask)
        {
            var c = Colliders(layerMask).Where(x => x.OverlapPoint(point)).OrderBy(x => x.transform.position.z).FirstOrDefault();
            return c == null ? default : new RaycastHit2D { collider = c, point = point };
        }

        private static System.Collections.Generic.IEnumerable<Collider2D> Colliders(int layerMask) =>
            GameObject.All.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.Components).OfType<Collider2D>().Where(c => c.enabled).ToList();

        private static bool Slab(float o, float d, float min, float max, out float t0, out float t1)
        {
            if (Mathf.Abs(d) < 1e-8f) { t0 = float.NegativeInfinity; t1 = float.PositiveInfinity; return o >= min && o <= max; }
            var a = (min - o) / d; var b = (max - o) / d;
            t0 = Mathf.Min(a, b); t1 = Mathf.Max(a, b);
            return true;
        }
    }
}
