// Stand-in for MessengerInternal and MessengerMode of the CSharpMessenger Extended script (Unify Community Wiki): the event table behind Messenger and Messenger<T...>.
using System;
using System.Collections.Generic;

/// <summary>
/// How a broadcast treats an event that nobody listens to.
/// </summary>
public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER,
}

/// <summary>
/// Thrown for a broadcast that requires a listener and finds none, and for a handler or broadcast
/// whose signature differs from the one the event's listeners have.
/// </summary>
public class MessengerException : Exception
{
    public MessengerException(string message) : base(message)
    {
    }
}

/// <summary>
/// One delegate per event name; every listener of a name has the same delegate type.
/// </summary>
public static class MessengerInternal
{
    public const MessengerMode DEFAULT_MODE = MessengerMode.REQUIRE_LISTENER;

    private static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Delegate handler)
    {
        Delegate current;
        eventTable.TryGetValue(eventType, out current);
        CheckSignature(eventType, current, handler.GetType());
        eventTable[eventType] = Delegate.Combine(current, handler);
    }

    /// <summary>
    /// Removes the last registration of the handler; a handler that is not registered is ignored.
    /// </summary>
    public static void RemoveListener(string eventType, Delegate handler)
    {
        Delegate current;
        if (!eventTable.TryGetValue(eventType, out current)) return;
        CheckSignature(eventType, current, handler.GetType());
        current = Delegate.Remove(current, handler);
        if (current == null)
            eventTable.Remove(eventType);
        else
            eventTable[eventType] = current;
    }

    /// <summary>
    /// The handlers registered now, in registration order, or null when the event has none.
    /// </summary>
    public static T[] GetInvocationList<T>(string eventType) where T : Delegate
    {
        Delegate current;
        if (!eventTable.TryGetValue(eventType, out current)) return null;
        CheckSignature(eventType, current, typeof(T));
        return Array.ConvertAll(current.GetInvocationList(), d => (T)d);
    }

    public static void OnBroadcasting(string eventType, MessengerMode mode)
    {
        if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
            throw new MessengerException("Broadcasting \"" + eventType + "\" but nobody listens to it.");
    }

    /// <summary>
    /// Drops every listener.
    /// </summary>
    public static void Reset()
    {
        eventTable.Clear();
    }

    private static void CheckSignature(string eventType, Delegate current, Type type)
    {
        if (current != null && current.GetType() != type)
            throw new MessengerException("Event \"" + eventType + "\" has listeners of type " + current.GetType() + ", not " + type + ".");
    }
}
