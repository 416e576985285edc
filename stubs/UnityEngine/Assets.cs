// Stand-in for Unity's asset types (ScriptableObject, TextAsset) and Resources: Resources.Load finds what the
// project ships in the Resources folder copied beside the program (001_Match3/Resources): a TextAsset from any
// file, a ScriptableObject from a JSON file of its fields (of the class its "m_Script" names, as an engine asset names
// its script, when it names one: so a load asked as a base class gives the asset's own class), a GameObject from a
// blank placeholder `.prefab` file (an empty object of that name: the engine's prefabs are not rebuilt); anything
// else, as the engine does for a missing asset, null.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            var awake = type.GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            awake?.Invoke(so, null);
            return so;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { _bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(_bytes);
        public byte[] bytes => _bytes;
        public override string ToString() => text;
    }

    public static class Resources
    {
        /// <summary>Where the shipped resources are: the Resources folder beside the program.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var file = Find(path);
            if (file == null) return null;
            Object asset = null;
            if (file.EndsWith(".prefab"))
            {
                if (systemTypeInstance.IsAssignableFrom(typeof(GameObject))) asset = Placeholder(file);
            }
            else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(File.ReadAllBytes(file));
            else if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && file.EndsWith(".json"))
            {
                var json = File.ReadAllText(file);
                var script = Newtonsoft.Json.Linq.JObject.Parse(json).Value<string>("m_Script");
                var type = script == null ? systemTypeInstance : AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType(script)).FirstOrDefault(t => t != null && systemTypeInstance.IsAssignableFrom(t));
                if (type != null)
                {
                    var so = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(json, so);
                    asset = so;
                }
            }
            if (asset != null) asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        // one empty object a placeholder file, as an asset: in no scene, so nothing finds, runs or unloads it
        private static readonly System.Collections.Generic.Dictionary<string, GameObject> Placeholders = new System.Collections.Generic.Dictionary<string, GameObject>();

        private static GameObject Placeholder(string file)
        {
            if (!Placeholders.TryGetValue(file, out var placeholder))
            {
                placeholder = new GameObject();
                GameObject.All.Remove(placeholder);
                Placeholders[file] = placeholder;
            }
            return placeholder;
        }


        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static void UnloadAsset(Object assetToUnload) { }

        private static string Find(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) { this.asset = asset; Complete(); }
        public Object asset { get; }
    }
}
