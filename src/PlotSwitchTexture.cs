/*
 * Holds two texture references and an integer id, with no behavior of its own.
 */
using UnityEngine;

public class PlotSwitchTexture : MonoBehaviour
{
    public Texture textIn;
    public Texture textTo;
    public int id = 40728;
}
