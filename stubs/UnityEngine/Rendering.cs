// Stand-in for Unity's rendering types: assets (Sprite, Texture, Texture2D, Material, Shader) and renderers
// (Renderer, SpriteRenderer) keep the values they are given and draw nothing; Camera converts between world,
// viewport and screen points with real orthographic math.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        private Color[] _pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; _pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
        public TextureFormat format { get; } = TextureFormat.RGBA32;
        public Color32[] GetPixels32() => System.Array.ConvertAll(_pixels, c => (Color32)c);
        public void SetPixels32(Color32[] colors) => _pixels = System.Array.ConvertAll(colors, c => (Color)c);
        public void Apply() { }
    }

    /// <summary>A texture a camera renders into; nothing is drawn here, so it only keeps its size.</summary>
    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Release() { }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        public static int PropertyToID(string name) { if (!_ids.TryGetValue(name, out var id)) _ids[name] = id = _ids.Count + 1; return id; }
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> _properties = new Dictionary<int, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; foreach (var p in source._properties) _properties[p.Key] = p.Value; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetFloat(int id, float value) => _properties[id] = value;
        public float GetFloat(int id) => _properties.TryGetValue(id, out var v) ? (float)v : 0f;
        public void SetColor(int id, Color value) => _properties[id] = value;
        public Color GetColor(int id) => _properties.TryGetValue(id, out var v) ? (Color)v : default;
        public void SetTexture(int id, Texture value) => _properties[id] = value;
    }

    public class Renderer : Component
    {
        private Material _material;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get; set; }
        public Material material
        {
            get => _material ??= sharedMaterial == null ? null : new Material(sharedMaterial);
            set { _material = value; sharedMaterial = value; }
        }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public sealed class SpriteRenderer : Renderer
    {
        private Vector2 _size;
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteDrawMode drawMode { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        public Vector2 size { get => drawMode == SpriteDrawMode.Simple && sprite != null ? (Vector2)sprite.bounds.size : _size; set => _size = value; }
        public new Bounds bounds => sprite == null ? new Bounds(transform.position, Vector3.zero)
            : new Bounds(transform.TransformPoint(sprite.bounds.center), Vector3.Scale(sprite.bounds.size, transform.lossyScale));
    }

    public sealed class Camera : Behaviour
    {
        private static Camera _main;
        public static Camera main
        {
            get
            {
                if (_main) return _main;
                foreach (var go in GameObject.All)
                    if (go.activeInHierarchy && go.CompareTag("MainCamera") && go.GetComponent<Camera>() is Camera c) return _main = c;
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position);
            return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) =>
            transform.TransformPoint(new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }
}
