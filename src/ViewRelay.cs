using System;
using UnityEngine;

/// <summary>
/// View volume of an FSMAI, on a child object of its own: a trigger of radius Range whose trigger
/// messages it passes on to the AI. Like BasicAI's view, the trigger is a tall capsule, at least
/// 400 high, so targets above or below, such as flyers, still enter it.
/// </summary>
public class ViewRelay : MonoBehaviour
{
    [SerializeField]
    private float range;
    private CapsuleCollider view;

    public event Action<Collider> OnTriggerEnterRelayed;
    public event Action<Collider> OnTriggerExitRelayed;

    public float Range
    {
        get { return range; }
        set
        {
            range = value;
            if (view == null)
            {
                view = gameObject.AddComponent<CapsuleCollider>();
                view.isTrigger = true;
                view.center = Vector3.zero;
            }
            view.radius = range;
            view.height = Mathf.Max(range * 4, 400);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (OnTriggerEnterRelayed != null)
        {
            OnTriggerEnterRelayed(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (OnTriggerExitRelayed != null)
        {
            OnTriggerExitRelayed(other);
        }
    }
}
