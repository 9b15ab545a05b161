// Stand-in for UnityEngine.GameObject (Unity engine): a named, activatable holder of components, the first of which is its Transform.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefabRoot;
        internal bool keptOnLoad;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any value is kept here; Unity accepts only layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public static GameObject Find(string name)
        {
            // Names match exactly here; Unity reads a name containing '/' as a path through the
            // hierarchy.
            foreach (GameObject go in Engine.AllObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        // A shape with its collider and renderer.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            // Only Sphere and Cylinder get a collider here; Unity also gives a Cube a BoxCollider
            // and a Capsule a CapsuleCollider.
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
            }
            return go;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.required) == null) AddComponent(r.required);
            Component c = Engine.Attach(this, type);
            Engine.Refresh(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        // Depth first, this object first; inactive objects are left out unless asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components)
                if (c is T x) found.Add(x);
            foreach (Transform child in t.children)
                Collect(child, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components)
                        if (c is T x) return x;
            return default;
        }

        // Calls the method of that name on every component of this object, private ones too.
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no method receives passes silently here; Unity's default
            // RequireReceiver option logs an error.
            foreach (Component c in components.ToArray())
                Engine.CallByName(c, methodName, value);
        }

        // SendMessage to this object and its active children.
        public void BroadcastMessage(string methodName)
        {
            foreach (Component c in GetComponentsInChildren<Component>())
                Engine.CallByName(c, methodName, null);
        }
    }
}
