// Stand-in for NGUI's UITexture: shows its mainTexture.
public class UITexture : UIBasicSprite
{
}
