// Stand-in for NGUI's NGUIDebug: an on-screen log; here it goes to the Unity log.
using UnityEngine;

public static class NGUIDebug
{
    public static void Log(string text)
    {
        Debug.Log(text);
    }
}
