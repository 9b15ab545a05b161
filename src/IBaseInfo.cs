using UnityEngine;

/// <summary>
/// A unit or tower as sent with the spawn and die messages.
/// </summary>
public interface IBaseInfo
{
    GameObject gameObject { get; }
}
