/// <summary>
/// Race of a unit; no race is named in the game's code.
/// </summary>
public enum Race
{
}
