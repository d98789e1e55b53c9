// Stand-in for UnityEngine's Object, Component, Behaviour, ScriptableObject and Instantiate/Destroy (Unity engine is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>The game destroys whole objects only (the scenes' roots, when another scene loads).</summary>
        public static void Destroy(GameObject obj)
        {
            // Only a GameObject is accepted, with no delay, whereas Unity's Destroy takes any
            // Object and an optional delay in seconds.
            if (obj != null) obj.DestroyNow();
        }

        /// <summary>A new root object copied from original with its children and components (the pools' prefabs).</summary>
        public static GameObject Instantiate(GameObject original)
        {
            if (original == null) throw new ArgumentException("Instantiate was given nothing to copy");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(original, map);
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            clone.name = original.name + "(Clone)";
            EngineLoop.roots.Add(clone);
            if (clone.activeInHierarchy) GameObject.Activate(clone);
            return clone;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.active = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                map[c] = go.NewComponent(c.GetType());
            }
            foreach (GameObject child in src.children)
            {
                GameObject cc = CloneTree(child, map);
                cc.parentObject = go;
                go.children.Add(cc);
            }
            return go;
        }

        private static readonly Assembly engineAssembly = typeof(Object).Assembly;

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).isEnabled = b.isEnabled;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (typeof(Delegate).IsAssignableFrom(ft)) continue;
                    if (t.Assembly != engineAssembly)
                    {
                        // Unity leaves readonly fields unserialized, so they are not copied there.
                        // Here a public or [SerializeField] readonly field is still copied by
                        // reflection.
                        if (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                        if (ft.IsInterface || (ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>))) continue;
                    }
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // An instance of a plain class is returned as is, so the original and the clone share
            // it. Unity's serializer gives the clone its own copy of a [Serializable] class field.
            return value;
        }
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject owner;
        public GameObject gameObject { get; internal set; }

        public Component() { gameObject = owner; owner = null; }

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy)
                {
                    if (value) mb.Activate(); else mb.Disable(false);
                }
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }
}
