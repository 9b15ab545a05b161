// Stand-in for NGUI's UIRect: the base of widgets and panels, with alpha, the UIRoot above and anchoring to another object.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    // Set by SetAnchor: the object anchored to and the offsets of each edge from the same edge of it.
    protected Transform anchorTarget;
    protected int anchorLeft, anchorBottom, anchorRight, anchorTop;

    public abstract float alpha { get; set; }

    public UIRoot root => GetComponentInParent<UIRoot>();

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        anchorTarget = go.transform;
        anchorLeft = left;
        anchorBottom = bottom;
        anchorRight = right;
        anchorTop = top;
        UpdateAnchors();
    }

    // Called by name too (BroadcastMessage("UpdateAnchors")).
    public virtual void UpdateAnchors()
    {
    }
}
