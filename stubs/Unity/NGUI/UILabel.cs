// Stand-in for NGUI's UILabel: a widget that shows a text.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    // Setting null stores an empty text, as NGUI does.
    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
