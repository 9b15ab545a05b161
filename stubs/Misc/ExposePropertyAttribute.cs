// Stand-in for ExposePropertyAttribute (Unify Community Wiki "ExposePropertiesInInspector" script): marks a property for the inspector; no effect here.
using System;

[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : Attribute
{
}
