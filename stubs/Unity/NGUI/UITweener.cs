// Stand-in for NGUI's UITweener: the base of the tweens; plays by game time while enabled and tells onFinished at the end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    // The tween whose onFinished is running.
    public static UITweener current;

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mElapsed;

    // Every enable (including the object being activated) plays the tween again from its start.
    void OnEnable()
    {
        mStarted = false;
    }

    void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mElapsed = 0f;
        }
        else
        {
            mElapsed += Time.deltaTime;
        }
        if (mElapsed < delay)
            return;

        float factor = duration > 0f ? (mElapsed - delay) / duration : 1f;
        if (style == Style.Once)
        {
            if (factor < 1f)
            {
                OnUpdate(factor);
                return;
            }
            // Once: the end value, then the tween switches itself off and tells onFinished.
            OnUpdate(1f);
            enabled = false;
            UITweener before = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = before;
        }
        else
        {
            float cycle = factor - (int)factor;
            if (style == Style.PingPong && ((int)factor) % 2 == 1)
                cycle = 1f - cycle;
            OnUpdate(cycle);
        }
    }

    // Back to the start value; the next update plays it from there (after the delay).
    public void ResetToBeginning()
    {
        mStarted = false;
        OnUpdate(0f);
    }

    // Applies the tween at factor (0 = start, 1 = end).
    protected abstract void OnUpdate(float factor);
}
