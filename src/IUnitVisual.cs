using UnityEngine;

/// <summary>
/// The visible model of a unit or tower.
/// </summary>
public interface IUnitVisual
{
    GameObject MyGameObject { get; }

    void Init(UnitVisualStats stats);
}
