// Stand-in for Unity's UnityEngine.Object: names, instance ids, Instantiate (copies a GameObject with its
// components and children, remapping references inside the copy and giving it its own nested serialized objects),
// Destroy (a destroyed object equals null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _instanceId = ++_nextId;
        internal bool _destroyed;

        public string name { get; set; }
        public HideFlags hideFlags { get; set; }

        public override int GetHashCode() => _instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override string ToString() => name ?? GetType().Name;

        private static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(b, null)) return !IsAlive(a);
            if (ReferenceEquals(a, null)) return !IsAlive(b);
            return false;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => IsAlive(o);

        public static T Instantiate<T>(T original) where T : Object => (T)CloneObject(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)CloneObject(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = (T)CloneObject(original, parent, false);
            var t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static Object Instantiate(Object original) => CloneObject(original, null, false);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t > 0f) EngineLoop.After(t, () => DestroyNow(obj));
            else EngineLoop.DestroyAtEndOfFrame(obj);
        }
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>().ToArray();

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go: go.DestroyGameObject(); break;
                case Transform tr: Debug.LogError("Can't destroy Transform component of '" + tr.gameObject.name + "'."); break;
                case Component c: c.gameObject.RemoveComponent(c); break;
                default: obj._destroyed = true; break;
            }
        }

        private static Object CloneObject(Object original, Transform parent, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return GameObject.CloneHierarchy(go, parent, worldPositionStays);
            if (original is Component c)
            {
                var copy = GameObject.CloneHierarchy(c.gameObject, parent, worldPositionStays);
                return copy.Components.ElementAt(c.gameObject.Components.ToList().IndexOf(c));
            }
            var clone = (Object)original.MemberwiseClone();
            clone.ResetIdentity();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        internal Object CloneShallow() { var o = (Object)MemberwiseClone(); o.ResetIdentity(); return o; }

        private void ResetIdentity()
        {
            typeof(Object).GetField(nameof(_instanceId), BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, ++_nextId);
        }

        /// <summary>Points the references a copied object holds to originals of the copied hierarchy at their copies.</summary>
        internal static void RemapFields(object target, IDictionary<Object, Object> map)
        {
            for (var type = target.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    var value = f.GetValue(target);
                    if (value is Object o && !ReferenceEquals(o, null) && map.TryGetValue(o, out var mapped)) f.SetValue(target, mapped);
                    else if (value != null && GameObject.IsSerializableClass(value.GetType())) f.SetValue(target, CopySerialized(value, map));
                    else if (value is IList list && !(value is string) && IsObjectList(f.FieldType))
                    {
                        IList copy;
                        if (value is Array arr) copy = (IList)arr.Clone();
                        else { copy = (IList)Activator.CreateInstance(value.GetType()); foreach (var e in list) copy.Add(e); }
                        for (int i = 0; i < copy.Count; i++)
                            if (copy[i] is Object e && map.TryGetValue(e, out var m)) copy[i] = m;
                            else if (copy[i] != null && GameObject.IsSerializableClass(copy[i].GetType())) copy[i] = CopySerialized(copy[i], map);
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        private static bool IsObjectList(Type t)
        {
            var element = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
            return element != null && (typeof(Object).IsAssignableFrom(element) || element.IsInterface || GameObject.IsSerializableClass(element));
        }

        /// <summary>A nested serialized object's copy as the engine's serializer makes it: a new one with the serialized
        /// fields (not the listeners added at run time), its references remapped.</summary>
        private static object CopySerialized(object original, IDictionary<Object, Object> map)
        {
            var copy = Activator.CreateInstance(original.GetType());
            for (var type = original.GetType(); type != null; type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        f.SetValue(copy, f.GetValue(original));
            RemapFields(copy, map);
            return copy;
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }
}
