/// <summary>
/// Kind of unit or tower, keyed in PriorityGenerator.
/// </summary>
public enum ObjectType
{
    NONE,
    UNIT,
    INFANTRY,
    PANZER,
    TOWER,
    BARRACK,
    CASTLE
}
