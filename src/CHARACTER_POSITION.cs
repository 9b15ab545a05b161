/// <summary>
/// Side of the speaking character in a plot window; LEFT is 0.
/// </summary>
public enum CHARACTER_POSITION
{
    LEFT,
    RIGHT
}
