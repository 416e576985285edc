// Stand-in for the rest of Unity's run-time types the game touches: particles, trails, masks, meshes and text
// meshes keep their values and draw nothing; Gizmos and the immediate-mode GUI draw nothing (a GUI button is never
// clicked: no device); Caching keeps the asset bundle versions recorded in it; Hash128 and WWW.EscapeURL are real.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public sealed class ParticleSystem : Component
    {
        private bool _playing;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }
            public float duration { get => _system._duration; set => _system._duration = value; }
        }

        private float _duration = 5f;
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var ps in Family(withChildren)) ps._playing = true; }
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (var ps in Family(withChildren)) ps._playing = false; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { }
        private IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
    }

    public sealed class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public sealed class SpriteMask : Renderer
    {
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class MeshRenderer : Renderer
    {
        public bool receiveShadows { get; set; } = true;
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        public Rendering.LightProbeUsage lightProbeUsage { get; set; }
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>3D colliders here have no shape, so a ray meets none of them.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { }
        public static bool Button(Rect position, string text) => false;
    }

    public static class GUILayout
    {
        public static void Label(string text, params object[] options) { }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        private readonly ulong _u0, _u1;
        public Hash128(ulong u64_0, ulong u64_1) { _u0 = u64_0; _u1 = u64_1; }

        public static Hash128 Parse(string hashString)
        {
            var s = (hashString ?? "").PadRight(32, '0');
            return new Hash128(Convert.ToUInt64(s.Substring(0, 16), 16), Convert.ToUInt64(s.Substring(16, 16), 16));
        }


        public static Hash128 Compute(string data)
        {
            var bytes = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(data ?? ""));
            return new Hash128(BitConverter.ToUInt64(bytes, 0), BitConverter.ToUInt64(bytes, 8));
        }

        public override string ToString() => _u0.ToString("x16") + _u1.ToString("x16");
        public bool Equals(Hash128 other) => _u0 == other._u0 && _u1 == other._u1;
        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
        public override int GetHashCode() => _u0.GetHashCode() ^ _u1.GetHashCode();
        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
    }

    public static class Caching
    {
        private static readonly Dictionary<string, List<Hash128>> _versions = new Dictionary<string, List<Hash128>>();

        public static bool ready => true;

        /// <summary>Records a downloaded version of a bundle (the web request stand-in calls this).</summary>
        internal static void Add(string name, Hash128 hash)
        {
            if (!_versions.TryGetValue(name, out var list)) _versions[name] = list = new List<Hash128>();
            if (!list.Contains(hash)) list.Add(hash);
        }

        public static bool IsVersionCached(string url, Hash128 hash) =>
            _versions.Any(v => (url == v.Key || url.EndsWith("/" + v.Key)) && v.Value.Contains(hash));
        public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions)
        {
            outCachedVersions.Clear();
            if (_versions.TryGetValue(assetBundleName, out var list)) outCachedVersions.AddRange(list);
        }
        public static bool ClearCachedVersion(string assetBundleName, Hash128 hash) =>
            _versions.TryGetValue(assetBundleName, out var list) && list.Remove(hash);
        public static bool ClearAllCachedVersions(string assetBundleName) => _versions.Remove(assetBundleName);
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest(LoadAsset<T>(name), LoadAllAssets<T>());
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object { var all = LoadAllAssets<T>(); return new AssetBundleRequest(all.FirstOrDefault(), all); }
        public T LoadAsset<T>(string assetName) where T : Object => _assets.TryGetValue(assetName, out var a) ? a as T : null;
        public T[] LoadAllAssets<T>() where T : Object => _assets.Values.OfType<T>().ToArray();
        public string[] GetAllAssetNames() => _assets.Keys.ToArray();
        public bool Contains(string name) => _assets.ContainsKey(name);
        public void Unload(bool unloadAllLoadedObjects) { _assets.Clear(); _destroyed = true; }
    }

    public class AssetBundleRequest : ResourceRequest
    {
        internal AssetBundleRequest(Object asset, Object[] all) : base(asset) { allAssets = all; }
        public Object[] allAssets { get; }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
