// Stand-in for NGUI's UIButtonColor: the base of UIButton, holding the button's state.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled
    }

    protected State mState = State.Normal;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    // immediate only skips NGUI's colour fade, which this stand-in does not draw.
    public virtual void SetState(State state, bool immediate)
    {
        mState = state;
    }
}
