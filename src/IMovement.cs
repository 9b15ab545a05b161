/*
 * Contract for a unit's mover: stats arrive through Init, a route through FollowPath, MoveToTarget
 * or JumpTo, and listeners hear of moving-state changes through MoveStateChanged.
 */
using System;
using UnityEngine;

/// <summary>
/// Moves a unit along its path or to a target.
/// </summary>
public interface IMovement
{
    bool IsMoving { get; }
    bool IsFollowPath { get; }
    float MoveSpeed { get; set; }
    /// <summary>
    /// Set-only, like SetPath and ObjectType.
    /// </summary>
    bool HasFly { set; }
    GameObject GetLastVisitPoint { get; set; }
    Path SetPath { set; }
    Vector3 Direction { get; }
    ObjectType ObjectType { set; }

    void Init(MovementStats stats);
    void FollowPath(Path path);
    void ContinuePath();
    void MoveToTarget(ITarget target);
    void JumpTo(Vector3 targetGlobalPosition, float time = 0, bool moveToPath = false);
    void StopMovement();
    void Die_Uninit();

    event Action MoveStateChanged;
}
