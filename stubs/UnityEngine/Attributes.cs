// Stand-in for the UnityEngine attributes src uses (Unity engine): SerializeField, HideInInspector, Tooltip, CreateAssetMenu, RequireComponent.
using System;

namespace UnityEngine
{
    // No AttributeUsage: src also puts it on properties, where it does nothing.
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    // AddComponent adds the required component first where the object lacks it.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type required;

        public RequireComponent(Type requiredComponent)
        {
            required = requiredComponent;
        }
    }
}
