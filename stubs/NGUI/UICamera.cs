// Stand-in for NGUI's UICamera: marks the camera that draws the UI; no pointer hovers anything here.
using StandIn;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // The object the pointer rests on when a tooltip shows.
    public static GameObject tooltipObject;

    // The camera of the first active UICamera in the scene.
    public static Camera mainCamera
    {
        get
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                UICamera ui = go.GetComponent<UICamera>();
                if (ui != null && ui.isActiveAndEnabled)
                    return go.GetComponent<Camera>();
            }
            return null;
        }
    }
}
