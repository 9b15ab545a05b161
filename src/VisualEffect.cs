using UnityEngine;

/// <summary>
/// A one-shot effect shown at a point in an element's look and an area size; EffectsVisualManager
/// keeps the instances and reuses the inactive ones.
/// </summary>
public class VisualEffect : MonoBehaviour
{
    public float AOE { get; private set; }

    /// <summary>
    /// Places the effect, picks the element's look, then starts it, so StartEffect already sees
    /// the area and the element.
    /// </summary>
    public virtual void Show(Vector3 pos, ElementType element, float aoe)
    {
        transform.position = pos;
        AOE = aoe;
        SwitchOnElement(element);
        StartEffect();
    }

    public virtual void StartEffect()
    {
        gameObject.SetActive(true);
    }

    public virtual void StopEffect()
    {
        gameObject.SetActive(false);
    }

    protected virtual void SwitchOnElement(ElementType element)
    {
    }
}
