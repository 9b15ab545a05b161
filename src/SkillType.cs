/// <summary>
/// Battle skill. Saved as its number (0 when none is chosen); its name is part of the PlayerPrefs
/// level key.
/// </summary>
public enum SkillType
{
    DubleDame,
    Energy,
    Stun
}
