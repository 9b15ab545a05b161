/// <summary>
/// Which part of the prototype is being configured.
/// </summary>
public enum THO_SELECT
{
    BASIS,
    MODULE,
    ELEMENT
}
