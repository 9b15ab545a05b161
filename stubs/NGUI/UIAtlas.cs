// Stand-in for NGUI's UIAtlas: the sprite sheet that a UISprite's spriteName is taken from (an asset; no art here).
using UnityEngine;

public class UIAtlas : ScriptableObject
{
}
