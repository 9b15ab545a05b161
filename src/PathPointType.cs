/// <summary>
/// Role of a path point while the path is calculated.
/// </summary>
public enum PathPointType
{
    NONE,
    START_POINT,
    BASE_POINT,
    FINISH_POINT
}
