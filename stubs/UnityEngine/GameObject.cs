// Stand-in for Unity's GameObject: a named object with components and a Transform in a hierarchy; activation
// calls Awake/OnEnable/OnDisable on its behaviours as the engine does (through EngineLoop). A component added gets
// what the engine's serializer gives a new one: empty lists and arrays, and a new object for each serializable class.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transformType = components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            AttachComponent((Component)Activator.CreateInstance(transformType));
            All.Add(this);
            foreach (var type in components.Where(t => t != typeof(Transform) && t != typeof(RectTransform)))
                AddComponent(type);
        }

        internal IEnumerable<Component> Components => _components;
        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();

        public bool CompareTag(string value) => tag == value;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) EngineLoop.OnActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rect = new RectTransform();
                rect.CopyFrom(transform);
                _components[0] = rect;
                rect.gameObject = this;
                return rect;
            }
            var component = (Component)Activator.CreateInstance(componentType);
            InitializeSerializedFields(component, 0);
            AttachComponent(component);
            if (activeInHierarchy) EngineLoop.OnComponentAdded(component);
            return component;
        }

        private static void InitializeSerializedFields(object target, int depth)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            for (var t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var field in t.GetFields(flags | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly || field.GetValue(target) != null || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                        continue;
                    var type = field.FieldType;
                    if (type.IsArray)
                        field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                        field.SetValue(target, Activator.CreateInstance(type));
                    else if (depth < 7 && IsSerializableClass(type))
                    {
                        var value = Activator.CreateInstance(type);
                        InitializeSerializedFields(value, depth + 1);
                        field.SetValue(target, value);
                    }
                }
        }

        // a class of the project's own marked [Serializable] (not the engine's objects, not a system type or generic)
        internal static bool IsSerializableClass(Type type) =>
            type.IsClass && !type.IsAbstract && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
            && type.Namespace?.StartsWith("System") != true && type.GetConstructor(Type.EmptyTypes) != null;

        internal void AttachComponent(Component component)
        {
            component.gameObject = this;
            _components.Add(component);
        }

        internal void RemoveComponent(Component component)
        {
            if (activeInHierarchy) EngineLoop.OnComponentRemoved(component);
            _components.Remove(component);
            component._destroyed = true;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(_components.OfType<T>()); }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g._components.OfType<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.Children.ToList())
            foreach (var g in child.gameObject.Descendants(includeInactive))
                yield return g;
        }

        public static GameObject FindGameObjectWithTag(string tag) => All.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        internal void DestroyGameObject()
        {
            if (_destroyed) return;
            foreach (var child in transform.Children.ToList()) child.gameObject.DestroyGameObject();
            if (activeInHierarchy) EngineLoop.OnActiveChanged(this, false, false);
            foreach (var c in _components.OfType<MonoBehaviour>().ToList()) EngineLoop.OnDestroyed(c);
            transform.parent?.Children.Remove(transform);
            foreach (var c in _components) c._destroyed = true;
            _destroyed = true;
            All.Remove(this);
        }

        internal static GameObject CloneHierarchy(GameObject original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneInactive(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var component in map.Values.OfType<Component>().ToList()) RemapFields(component, map);
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            if (copy.activeInHierarchy) EngineLoop.OnActiveChanged(copy, true);
            return copy;
        }

        private static GameObject CloneInactive(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = (GameObject)original.CloneShallow();
            typeof(GameObject).GetField(nameof(_components), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(copy, new List<Component>());
            copy._dontDestroyOnLoad = false;
            map[original] = copy;
            foreach (var c in original._components)
            {
                var cc = (Component)c.CloneShallow();
                cc.ResetState();
                copy.AttachComponent(cc);
                map[c] = cc;
            }
            copy.transform.ResetHierarchy();
            All.Add(copy);
            foreach (var child in original.transform.Children)
            {
                var childCopy = CloneInactive(child.gameObject, map);
                childCopy.transform.AttachTo(copy.transform);
            }
            return copy;
        }
    }
}
