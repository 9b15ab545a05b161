/// <summary>
/// Visual effect shown by EffectsVisualManager.
/// </summary>
public enum EffectType
{
    AOEOnKill,
    OnDie,
    OnHit
}
