/// <summary>
/// Three values kept together; modules use it for (module type, related module type, positive).
/// </summary>
public class MTrine<T1, T2, T3>
{
    public T1 First { get; }
    public T2 Second { get; }
    public T3 Third { get; }

    public MTrine(T1 first, T2 second, T3 third)
    {
        First = first;
        Second = second;
        Third = third;
    }
}
