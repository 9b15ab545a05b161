// Stand-in for the generic Messenger<T>, Messenger<T, U>, Messenger<T, U, V> of the CSharpMessenger Extended script (Unify Community Wiki); the non-generic Messenger is src/Messenger.cs.
using System;

/// <summary>
/// Events with one argument. Handlers run synchronously in registration order; an exception in
/// one stops the rest.
/// </summary>
public static class Messenger<T>
{
    public static void AddListener(string eventType, Action<T> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1)
    {
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var list = MessengerInternal.GetInvocationList<Action<T>>(eventType);
        if (list == null) return;
        foreach (var action in list)
            action.Invoke(arg1);
    }
}

/// <summary>
/// Events with two arguments.
/// </summary>
public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Action<T, U> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T, U> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var list = MessengerInternal.GetInvocationList<Action<T, U>>(eventType);
        if (list == null) return;
        foreach (var action in list)
            action.Invoke(arg1, arg2);
    }
}

/// <summary>
/// Events with three arguments.
/// </summary>
public static class Messenger<T, U, V>
{
    public static void AddListener(string eventType, Action<T, U, V> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T, U, V> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var list = MessengerInternal.GetInvocationList<Action<T, U, V>>(eventType);
        if (list == null) return;
        foreach (var action in list)
            action.Invoke(arg1, arg2, arg3);
    }
}
