/// <summary>
/// Main menu window, sent with "window_open".
/// </summary>
public enum WindowType
{
    NONE,
    ELEMENT,
    MODULE_PICK,
    UPGRADE
}
