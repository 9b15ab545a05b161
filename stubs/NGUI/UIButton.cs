// Stand-in for NGUI's UIButton: holds the handlers a tap runs (the host's `click` executes them; the button sends nothing itself).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
}
