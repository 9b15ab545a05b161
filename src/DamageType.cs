/// <summary>
/// How damage was dealt.
/// </summary>
public enum DamageType
{
    NORMAL,
    TIME,
    FIX_DAMAGE
}
