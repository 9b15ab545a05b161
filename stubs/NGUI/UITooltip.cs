// Stand-in for NGUI's UITooltip: the fields of a tooltip bubble that a subclass fills and places.
using UnityEngine;

public class UITooltip : MonoBehaviour
{
    public Camera uiCamera;
    public UILabel text;
    public GameObject tooltipRoot;
    public UISprite background;

    protected GameObject mTooltip;
    protected float mTarget;
    protected Vector3 mPos;
    protected Vector3 mSize;
    protected UIWidget[] mWidgets;
}
