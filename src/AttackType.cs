/// <summary>
/// Kind of attack; none is named in the game's code.
/// </summary>
public enum AttackType
{
}
