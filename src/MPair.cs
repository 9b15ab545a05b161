/// <summary>
/// Two values kept together; a reference type, so a dictionary key is found by the same instance.
/// </summary>
public class MPair<T1, T2>
{
    public T1 First { get; }
    public T2 Second { get; }

    public MPair(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }
}
