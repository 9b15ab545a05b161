/// <summary>
/// State of FSMAI; None means no state change.
/// </summary>
public enum AIStatesEnum
{
    None,
    PathMoveState,
    AttackState,
    HomeTargetState,
    TurnedOffState
}
