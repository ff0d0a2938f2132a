// Stand-in for NGUI's UIButton: runs onClick when clicked while enabled, and swaps the sprite of a UI2DSprite by state.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    // The button whose onClick is running.
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] Sprite mNormalSprite2D;

    // Stands for NGUI's collider: off means the button takes no clicks.
    [SerializeField] bool mClickable = true;

    public bool isEnabled
    {
        get { return enabled && mClickable; }
        set
        {
            if (isEnabled == value)
                return;
            mClickable = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    // The sprite shown in the Normal state (and Hover, which has no sprite of its own here).
    public Sprite normalSprite2D
    {
        get { return mNormalSprite2D; }
        set
        {
            mNormalSprite2D = value;
            if (mState == State.Normal)
                ShowSprite(value);
        }
    }

    public override void SetState(State state, bool immediate)
    {
        base.SetState(state, immediate);
        if (state == State.Normal || state == State.Hover)
            ShowSprite(mNormalSprite2D);
    }

    // The host clicks with SendMessage("OnClick").
    public void OnClick()
    {
        if (current != null || !isEnabled)
            return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }

    void ShowSprite(Sprite sprite)
    {
        if (sprite == null)
            return;
        UI2DSprite widget = GetComponent<UI2DSprite>();
        if (widget != null)
            widget.sprite2D = sprite;
    }
}
