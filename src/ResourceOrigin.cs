/// <summary>
/// Where gold or crystals came from.
/// </summary>
public enum ResourceOrigin
{
    Earned,
    Advertised,
    Bought
}
