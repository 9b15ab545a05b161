// Stand-in for EventHitBuilder (Google Analytics Plugin for Unity): the category, action and label of one event.
public class EventHitBuilder
{
    private string category = string.Empty;
    private string action = string.Empty;
    private string label = string.Empty;

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        category = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        action = eventAction;
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        label = eventLabel;
        return this;
    }

    public string GetEventCategory()
    {
        return category;
    }

    public string GetEventAction()
    {
        return action;
    }

    public string GetEventLabel()
    {
        return label;
    }
}
