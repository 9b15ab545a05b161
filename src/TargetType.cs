/// <summary>
/// Targets an attack may choose; none is named in the game's code.
/// </summary>
public enum TargetType
{
}
