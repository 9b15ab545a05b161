/*
 * Shows a fraction as the width of a sized sprite.
 */
using UnityEngine;

public class HPBarController : MonoBehaviour
{
    public bool RotateToCamera;
    [SerializeField]
    private SpriteRenderer foreground;
    [SerializeField]
    public GameObject ProgressBar;
    [SerializeField]
    private int MaxWidth = 110;
    [SerializeField]
    private int Height = 10;

    public Vector3 PosOffset;

    /// <summary>
    /// Value maps onto 0..MaxWidth and is read back from the current width. With MaxWidth 110,
    /// setting 0.5 gives width 55. Negative values clamp to 0, but values above 1 widen the sprite
    /// past MaxWidth.
    /// </summary>
    public float Value
    {
        get { return foreground.size.x / MaxWidth; }
        set 
        {
            foreground.size = new Vector2(Mathf.Max(MaxWidth * value, 0), Height);
            
        }
    }
}
