// Stand-in for NGUI's UITexture: a widget that shows a whole texture.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;

    // Sizes the widget to the texture's own size.
    public void MakePixelPerfect()
    {
        if (mainTexture == null)
            return;
        width = mainTexture.width;
        height = mainTexture.height;
    }
}
