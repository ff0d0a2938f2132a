/*
 * Handles input on a single card while a hand is arranged by dragging. Press, drag start, over,
 * out and end events record card indexes in the PlayerPrefs keys IsClick, startIndex, newIndex and
 * oldIndex, then call the parent CardArrange. A card's index comes from the text of its object
 * name. GamePlayBackground deletes these keys in its Awake.
 */
using System;
using UnityEngine;

public class PokerCard : MonoBehaviour
{

  public bool isOver;

  void Awake()
  {
  }

  // Use this for initialization
  void Start()
  {
  }

  // 被点击
  public void OnMouseDown()
  {
    // IsClick stays 1 after the press; nothing in this file resets it, so ShowVisualState picks
    // Hover on later drags.
    PlayerPrefs.SetInt("IsClick", 1);
    //转存牌值
    PlayerPrefs.SetInt("startIndex", GetCardIndex());
  }
  //拖动开始
  public void OnMouseDragStart()
  {
    //设置状态背景
    ShowVisualState();
    // Drag start points newIndex at this card, then lets the parent recompute the selection.
    PlayerPrefs.SetInt("newIndex", GetCardIndex());
    //重新排序
    SetCards();
  }
  //拖动结束输出到指定区域
  public void OnMouseDragOver()
  {
    //转存牌值
    PlayerPrefs.SetInt("newIndex", GetCardIndex());
    //重新排序
    SetCards();
  }
  public void OnMouseDragOut()
  {
    //设置状态背景      
    ShowVisualState();
    //转存牌值
    // oldIndex records the card the drag last left.
    PlayerPrefs.SetInt("oldIndex", GetCardIndex());
    //重新排序
    SetCards();
  }
  //拖动结束
  public void OnMouseDragEnd()
  {
    //保存牌型
    CardArrange cs = this.GetComponentInParent<CardArrange>();
    // CardArrange must sit on this object or an ancestor; otherwise GetComponentInParent returns
    // null and this call throws.
    cs.TouchCard();
  }

  //重新排序
  private void SetCards()
  {
    CardArrange cs = this.GetComponentInParent<CardArrange>();
    cs.SetSelectedCard();
  }

  //设置状态背景
  private void ShowVisualState()
  {

    //原图
    int clickState = PlayerPrefs.GetInt("IsClick", 0);
    // Only an IsClick value of 1 gives Hover; the default of 0 when the key is missing gives
    // Normal.
    if (clickState == 1)
    {
      UIButton btn = this.GetComponent<UIButton>();
      btn.SetState(UIButtonColor.State.Hover, true);
    }
    else
    {
      UIButton btn = this.GetComponent<UIButton>();
      btn.SetState(UIButtonColor.State.Normal, true);
    }
  }

  //取牌的排序
  private int GetCardIndex()
  {
    // Skips the first four characters of the object name and parses the rest; a remainder of "12"
    // gives 12, and a shorter name or a non-digit remainder throws.
    string name = this.name;
    return Int32.Parse(name.Substring(4));
  }

}
