/// <summary>
/// Marks a coal source; nothing is called through it.
/// </summary>
public interface ICoalFactory
{
}
