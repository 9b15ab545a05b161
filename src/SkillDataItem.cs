/// <summary>
/// Values of a skill at one level.
/// </summary>
[System.Serializable]
public class SkillDataItem
{
    /// <summary>
    /// Seconds the skill lasts.
    /// </summary>
    public float Duration;
    /// <summary>
    /// Strength: damage share for DubleDame, energy factor for Energy, share of max HP lost per
    /// second for Stun.
    /// </summary>
    public float Factor;
    /// <summary>
    /// Price of this level.
    /// </summary>
    public int Cost;
}
