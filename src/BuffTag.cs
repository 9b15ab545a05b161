/// <summary>
/// Group of a buff; Control buffs stun or disable.
/// </summary>
public enum BuffTag
{
    None,
    Control,
    Immortality
}
