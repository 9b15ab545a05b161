using System;
using System.Linq;

/// <summary>
/// Provides Messanger system based on events.
/// full documentation can be found at http://wiki.unity3d.com/index.php?title=CSharpMessenger_Extended
/// </summary>
public static class Messenger
{
    #region methods

    /// <summary>
    /// Adds a listener and a method that will be called when the event is broadcast.
    /// </summary>
    public static void AddListener(string eventType, Action handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    /// <summary>
    /// Adds a listener and a method that will be called when the event is broadcast with a return value from the handler.
    /// </summary>
    public static void AddListener<TReturn>(string eventType, Func<TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    /// <summary>
    /// Removes a listener from the events list.
    /// </summary>
    public static void RemoveListener(string eventType, Action handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    /// <summary>
    /// Removes a listener with a return value from the events list.
    /// </summary>
    public static void RemoveListener<TReturn>(string eventType, Func<TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }
	    /// <summary>
    /// Broadcast the given event and calls all methods that match the event.
    /// </summary>
    public static void Broadcast(string eventType)
    {
        // Uses MessengerInternal.DEFAULT_MODE. Callers that may have no subscriber pass
        // DONT_REQUIRE_LISTENER explicitly.
        Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
    }

    /// <summary>
    /// Broadcast the given event with a return handler to get return values.
    /// </summary>
    public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall)
    {
        Broadcast(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    /// <summary>
    /// Broadcast and event with the given event name and the given mode.
    /// </summary>
    public static void Broadcast(string eventType, MessengerMode mode)
    {
        // The mode goes to MessengerInternal before any handler runs.
        MessengerInternal.OnBroadcasting(eventType, mode);

        var list = MessengerInternal.GetInvocationList<Action>(eventType);
        // If no handler is registered for this event, nothing happens.
        if(list == null) return;

        // Handlers run synchronously, one after another, on the caller's thread. An exception in
        // one handler stops the rest.
        foreach(var action in list)
            action.Invoke();
    }

    /// <summary>
    /// Broadcast and event with the given event name and return handler and the given mode.
    /// </summary>
    public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        var list = MessengerInternal.GetInvocationList<Func<TReturn>>(eventType);
        // If no handler is registered for this event, nothing happens.
        if(list == null) return;
        // Select is lazy. Each handler is invoked only when enumerated, and returnCall gets its
        // result before the next handler runs.
        var results = list.Select(del => del.Invoke()).Cast<TReturn>();
        foreach(var item in results)
            returnCall(item);
    }

    #endregion
}
