// Stand-in for NGUI's UIPanel: a group of widgets with its own alpha, depth and clip region.
using UnityEngine;

public class UIPanel : UIRect
{
    // Centre (x, y) and size (z, w) of the area the panel shows.
    public Vector4 baseClipRegion;

    public override float alpha { get; set; } = 1f;

    public int depth { get; set; }

    public Vector2 GetViewSize()
    {
        return new Vector2(baseClipRegion.z, baseClipRegion.w);
    }
}
