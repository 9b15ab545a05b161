/*
 * Writes a percentage into a TextMesh, truncating it: 42.9 shows as "42%".
 */
using UnityEngine;

public class ChargeVisual : MonoBehaviour
{
    [SerializeField]
    private TextMesh text;

    public void SetText(float persent)
    {
        text.text = (int)persent + "%";

    }
}
