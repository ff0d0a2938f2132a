// Stand-in for NGUI's UIPanel: a group of widgets drawn together; depth orders the panels.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
}
