// Stand-in for NGUI's UIRoot: the top of a UI, whose size in UI units is manualWidth by manualHeight.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;
}
