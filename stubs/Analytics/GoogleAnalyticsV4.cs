// Stand-in for GoogleAnalyticsV4 (Google Analytics Plugin for Unity): keeps the events it is sent in memory and logs each.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    private readonly List<EventHitBuilder> events = new List<EventHitBuilder>();

    /// <summary>
    /// The events logged so far, oldest first.
    /// </summary>
    public IReadOnlyList<EventHitBuilder> Events { get { return events; } }

    public void StartSession()
    {
        Debug.Log("Analytics: session started");
    }

    public void StopSession()
    {
        Debug.Log("Analytics: session stopped");
    }

    public void LogEvent(EventHitBuilder builder)
    {
        events.Add(builder);
        Debug.Log("Analytics: " + builder.GetEventCategory() + " / " + builder.GetEventAction() + " / " + builder.GetEventLabel());
    }
}
