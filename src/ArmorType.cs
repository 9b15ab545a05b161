/// <summary>
/// Armor of a unit; no armor type is named in the game's code.
/// </summary>
public enum ArmorType
{
}
