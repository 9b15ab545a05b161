/// <summary>
/// How many units a spawner puts out at once.
/// </summary>
public enum UnitSpawnStyle
{
    DEFAULT,
    PAIR,
    FIVE
}
