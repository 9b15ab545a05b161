// Stand-in for UnityEngine.Object (Unity engine): the base of every engine object; a destroyed object compares equal to null, as in Unity.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Identity checks count a destroyed object as null, and destroying, keeping across loads,
    /// cloning and finding objects are handed to StandIn.Engine.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;

        // A component's name is its GameObject's.
        internal virtual Object NameHolder() => this;

        public string name
        {
            get => NameHolder().objectName;
            set => NameHolder().objectName = value;
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) =>
            (other == null || other is Object) && Alike(this, (Object)other);

        static bool Alike(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b) => Alike(a, b);
        public static bool operator !=(Object a, Object b) => !Alike(a, b);
        public static implicit operator bool(Object o) => !Alike(o, null);

        // At the end of the frame.
        public static void Destroy(Object obj) => Engine.Destroy(obj, false);
        public static void DestroyImmediate(Object obj) => Engine.Destroy(obj, true);

        public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

        public static Object Instantiate(Object original) => Engine.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Engine.Clone(original, parent, true, position, rotation);

        // The components (or GameObjects) of type T on the active scene objects.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy)
                {
                    if (go is T g) found.Add(g);
                    foreach (Component c in go.components)
                        if (c is T t) found.Add(t);
                }
            return found.ToArray();
        }
    }
}
