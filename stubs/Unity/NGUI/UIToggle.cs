// Stand-in for NGUI's UIToggle: a checkbox, or a radio button when it has a group; tells onChange when its value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    // The toggle whose onChange is running.
    public static UIToggle current;

    // Enabled toggles, searched for the other members of a group.
    static List<UIToggle> list = new List<UIToggle>();

    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted;

    // Before Start the value is only recorded in startsActive.
    // A grouped toggle is not switched off by setting false (clicking a checked radio button keeps it checked).
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
                startsActive = value;
            else if (group == 0 || value)
                Set(value, true);
        }
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    // Takes on startsActive, telling onChange about it.
    void Start()
    {
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive, true);
    }

    // Switching on a grouped toggle first switches off the others of its group.
    // onChange is told only when notify is set and no toggle's onChange is already running.
    public void Set(bool state, bool notify)
    {
        if (!mStarted)
        {
            startsActive = state;
            return;
        }
        if (mIsActive == state)
            return;

        if (group != 0 && state)
        {
            UIToggle[] others = list.ToArray();
            for (int i = 0; i < others.Length; i++)
            {
                UIToggle other = others[i];
                if (other != this && other != null && other.group == group)
                    other.Set(false, true);
            }
        }

        mIsActive = state;

        if (notify && current == null)
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    // The host clicks with SendMessage("OnClick").
    public void OnClick()
    {
        if (enabled)
            value = !value;
    }
}
