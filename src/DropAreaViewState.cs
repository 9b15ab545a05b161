/// <summary>
/// Look of a tower drop area.
/// </summary>
public enum DropAreaViewState
{
    VISIBLE,
    SELECT,
    UNAVALEBLE
}
