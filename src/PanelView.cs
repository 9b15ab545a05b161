/*
 * Base contract for UI panels that can be shown and hidden.
 */
using UnityEngine;

public abstract class PanelView : MonoBehaviour
{
    public abstract void Show();
    public abstract void Hide();
}
