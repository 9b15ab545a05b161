// Stand-in for the namespaces UnityEngine.UI and UnityEngine.Serialization (Unity engine): src imports them and uses nothing from them.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
            this.oldName = oldName;
        }

        public string oldName { get; }
    }
}

namespace UnityEngine.UI
{
    internal static class Placeholder
    {
    }
}
