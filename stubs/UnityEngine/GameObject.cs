// Stand-in for UnityEngine's GameObject: components, active flags, hierarchy (Unity engine is not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly List<GameObject> children = new List<GameObject>();
        internal GameObject parentObject;
        internal bool active = true;

        /// <summary>
        /// Every object gets a RectTransform here, even one made outside any UI, whereas in Unity a
        /// new GameObject gets a plain Transform.
        /// </summary>
        public RectTransform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool root)
        {
            this.name = name;
            transform = (RectTransform)NewComponent(typeof(RectTransform));
            if (root) EngineLoop.roots.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (parentObject == null || parentObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // A call on a destroyed object is silently ignored here, whereas Unity throws a
            // MissingReferenceException.
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                if (value) Activate(this); else Deactivate(this);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) mb.Activate();
            }
            foreach (GameObject child in go.children.ToArray())
                if (child.active && go.activeInHierarchy) Activate(child);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) mb.Disable(true);
            foreach (GameObject child in go.children.ToArray())
                if (child.active) Deactivate(child);
        }

        internal Component NewComponent(Type type)
        {
            Component.owner = this;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            Component c = NewComponent(type);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
            return c;
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) Deactivate(this);
            if (parentObject != null) parentObject.children.Remove(this); else EngineLoop.roots.Remove(this);
            parentObject = null;
            Kill();
        }

        internal void Kill()
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.Kill();
                c.destroyed = true;
            }
            foreach (GameObject child in children.ToArray()) child.Kill();
            destroyed = true;
        }

        internal void Forget()
        {
            foreach (Component c in components) c.destroyed = true;
            foreach (GameObject child in children) child.Forget();
            destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components) if (c is T t) list.Add(t);
            foreach (GameObject child in go.children) Collect(child, includeInactive, list);
        }

        /// <summary>First active object with that name, depth-first over the roots.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in EngineLoop.roots.ToArray())
            {
                GameObject found = Search(root, name, true);
                if (found != null) return found;
            }
            return null;
        }

        internal static GameObject Search(GameObject go, string name, bool activeOnly)
        {
            if (activeOnly && !go.active) return null;
            if (go.name == name) return go;
            foreach (GameObject child in go.children)
            {
                GameObject found = Search(child, name, activeOnly);
                if (found != null) return found;
            }
            return null;
        }
    }
}
