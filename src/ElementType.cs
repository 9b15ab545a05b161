/// <summary>
/// Element of a tower or unit. The values index DamageK and the per-element prefab, sprite and
/// texture lists in the order None, Air, Fire, Water, Earth; None (0) is the no-element default.
/// Physical marks enemies that get no shield.
/// </summary>
public enum ElementType
{
    None,
    Air,
    Fire,
    Water,
    Earth,
    Physical
}
