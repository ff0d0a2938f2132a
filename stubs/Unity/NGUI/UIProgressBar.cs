// Stand-in for NGUI's UIProgressBar and its kinds UIScrollBar and UISlider: a value from 0 to 1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = value < 0f ? 0f : (value > 1f ? 1f : value); }
    }
}

public class UIScrollBar : UIProgressBar
{
}

public class UISlider : UIProgressBar
{
}
