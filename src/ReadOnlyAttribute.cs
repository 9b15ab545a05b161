using System;

/// <summary>
/// Marks a serialized field that is shown but not edited in the Inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : Attribute
{
}
