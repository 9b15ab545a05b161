/*
 * Inspector data for one encyclopedia entry. Its key serves as both the PlayerPrefs read flag and
 * a localization suffix, level sets the unlock threshold, and position sets the sort order.
 */
using UnityEngine;

[System.Serializable]
public class encyclopediaData
{
    public string encyclopediaKey = string.Empty;
    public string encyclopediaMessage = string.Empty;
    public string sprite_name = string.Empty;
    public Texture encyclopediaTexture;
    public Vector3 vector3 = Vector3.zero;
    public Vector3 scale = Vector3.zero;
    public UIAtlas atlas;
    public int level;
    public int position;
}
