// Stand-in for NGUI's UIScrollView: a dragged view of its contents.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    // Nothing drags the view here, so it is always at its start.
    public void ResetPosition()
    {
    }
}
