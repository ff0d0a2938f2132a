// Stand-in for NGUI's UIScrollView: a scrolled area, linked to the bar that shows its vertical position.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public UIProgressBar verticalScrollBar;
}
