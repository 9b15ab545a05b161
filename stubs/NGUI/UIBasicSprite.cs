// Stand-in for NGUI's UIBasicSprite: the base of sprites and textures, with a fill amount and an inverted fill.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    float mFillAmount = 1f;

    public float fillAmount
    {
        get => mFillAmount;
        set => mFillAmount = Mathf.Clamp01(value);
    }

    public bool invert { get; set; }
}
