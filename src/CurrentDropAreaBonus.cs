/// <summary>
/// Bonus a drop area gives to the tower on it.
/// </summary>
public enum CurrentDropAreaBonus
{
    None,
    Damage,
    Range,
    Speed
}
