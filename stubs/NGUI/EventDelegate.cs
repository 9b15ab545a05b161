// Stand-in for NGUI's EventDelegate (with its Callback delegate): a handler in a list such as UIButton.onClick.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public static void Execute(List<EventDelegate> list)
    {
        for (int i = 0; i < list.Count; i++)
            list[i].callback();
    }
}
