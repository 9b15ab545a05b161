// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset; Resources loads them from JSON.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        // Every one made, for Resources.FindObjectsOfTypeAll.
        internal static readonly List<ScriptableObject> all = new List<ScriptableObject>();

        public ScriptableObject()
        {
            all.Add(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var o = new T();
            o.name = "";
            return o;
        }
    }
}
