// Stand-in for NGUI's UISprite: shows the sprite of that name from an atlas.
public class UISprite : UIBasicSprite
{
    public UIAtlas atlas { get; set; }

    public string spriteName { get; set; }
}
