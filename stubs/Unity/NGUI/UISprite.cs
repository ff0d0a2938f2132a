// Stand-in for NGUI's UISprite: a widget that shows a sprite of an atlas, picked by name.
public class UISprite : UIWidget
{
    public string spriteName;
}
