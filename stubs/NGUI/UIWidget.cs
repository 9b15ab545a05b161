// Stand-in for NGUI's UIWidget (with its Pivot enum): a rectangle of a size, colour and depth, placed by its pivot.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    public Color color { get; set; } = Color.white;

    public override float alpha
    {
        get => color.a;
        set
        {
            Color c = color;
            c.a = value;
            color = c;
        }
    }

    public int depth { get; set; }

    public int width { get; set; } = 100;

    public int height { get; set; } = 100;

    public Vector4 border { get; set; }

    public virtual Texture mainTexture { get; set; }

    // Changes the pivot without moving the widget's transform.
    public Pivot rawPivot { get; set; } = Pivot.Center;

    // The pivot as a fraction of the width (from the left) and the height (from the bottom).
    internal Vector2 pivotOffset => new Vector2((int)rawPivot % 3 * 0.5f, 1f - (int)rawPivot / 3 * 0.5f);

    // Fits the rect to the anchor target's rect (a widget's, or the root's manual size) moved by
    // the edge offsets, and puts the transform at the pivot of it.
    public override void UpdateAnchors()
    {
        if (anchorTarget == null)
            return;
        UIWidget w = anchorTarget.GetComponent<UIWidget>();
        UIRoot r = anchorTarget.GetComponent<UIRoot>();
        Vector2 size = w != null ? new Vector2(w.width, w.height) : r != null ? new Vector2(r.manualWidth, r.manualHeight) : Vector2.zero;
        Vector2 at = w != null ? w.pivotOffset : new Vector2(0.5f, 0.5f);
        float left = -at.x * size.x + anchorLeft;
        float bottom = -at.y * size.y + anchorBottom;
        float right = (1f - at.x) * size.x + anchorRight;
        float top = (1f - at.y) * size.y + anchorTop;
        width = Mathf.RoundToInt(right - left);
        height = Mathf.RoundToInt(top - bottom);
        Vector2 p = pivotOffset;
        transform.position = anchorTarget.TransformPoint(new Vector3(left + p.x * (right - left), bottom + p.y * (top - bottom), 0f));
    }
}
