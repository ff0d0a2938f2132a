// Stand-in for NGUI's UIWidget: the base of the drawn widgets (depth, size, colour, visibility).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int depth;
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;

    // Shown on screen: enabled, on an active object, and not fully transparent.
    public bool isVisible
    {
        get { return isActiveAndEnabled && color.a > 0f; }
    }
}
