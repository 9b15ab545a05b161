/*
 * Shows an element-specific burst that grows from nothing over Duration and then hides itself.
 * SwitchOnElement picks the child object for the element and collapses it to zero scale. Show
 * applies the base placement and raises the result by 2 units. StartEffect enables the chosen
 * child and tweens it with DOTween, and StopEffect runs on completion to hide both the child and
 * this object.
 */
using DG.Tweening;
using UnityEngine;

public class AOEOnKillVisualEffect : VisualEffect
{
    public float Duration;

    public GameObject FireEffect;

    public GameObject WaterEffect;

    public GameObject AirEffect;

    public GameObject EarthEffect;

    public GameObject NoneEffect;

    private GameObject ActiveObject;

    private void Awake()
    {
    }

    public override void StartEffect()
    {
        gameObject.SetActive(true);
        ActiveObject.SetActive(true);
        // Target Y scale is 0, so the child flattens into an AOE-wide disc on X and Z. InOutBack
        // overshoots past the target before settling, and the tween's completion calls StopEffect.
        ActiveObject.transform.DOScale(new Vector3(AOE, 0f, AOE), Duration).OnComplete(StopEffect).SetEase(Ease.InOutBack);
    }

    public override void StopEffect()
    {
        ActiveObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public override void Show(Vector3 pos, ElementType element, float aoe)
    {
        base.Show(pos, element, aoe);
        // Added after base.Show, so it offsets whatever position the base placement set.
        base.transform.position += new Vector3(0f, 2f, 0f);
    }

    /// <summary>
    /// An element outside these cases leaves ActiveObject as it was, or null if none has been
    /// chosen yet.
    /// </summary>
    protected override void SwitchOnElement(ElementType element)
    {
        switch (element)
        {
            case ElementType.Air:
                ActiveObject = AirEffect;
                break;
            case ElementType.Earth:
                ActiveObject = EarthEffect;
                break;
            case ElementType.Fire:
                ActiveObject = FireEffect;
                break;
            case ElementType.None:
                ActiveObject = NoneEffect;
                break;
            case ElementType.Water:
                ActiveObject = WaterEffect;
                break;
        }

        // Zero scale is the starting point the StartEffect tween grows from.
        ActiveObject.transform.localScale = Vector3.zero;
    }
}
