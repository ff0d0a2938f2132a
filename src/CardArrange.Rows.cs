/*
 * Runs the card-arranging step of a round. It reveals the dealt cards, lets the player
 * sweep-select cards in hand by touch and drag, moves the chosen cards into three rows of 3, 5 and
 * 5 slots, and checks the arrangement once all 13 are placed. Gesture state passes through the
 * PlayerPrefs keys startIndex, newIndex, oldIndex and IsClick into newSelectedCardList; TouchCard
 * turns that into pushed-up cards in selectedAllCards, and the TouchPan methods move those into a
 * row through PushUpCardsToPan. Each row keeps card numbers parsed from object names in
 * selectedCards_N and card values in selectedCardsNumber_N, which CheckThrowedCard ranks and the
 * ClosePan methods undo.
 */
using UnityEngine;
using poker.Core.Packet;
using System.Timers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using ICSharpCode.SharpZipLib.Zip;

public partial class CardArrange : BaseGame
{
    /// <summary>
    /// Runs for one card object once its flip has finished. The name after its first four
    /// characters is the card's 1-based number, which picks a value in cardIndexList, and that
    /// value indexes the SmallCard sprites for both the shown sprite and the button's normal
    /// sprite, so state changes keep the face. Example: a suffix of 7 shows
    /// iconListUp[cardIndexList[6]]. int.Parse throws if the suffix is not a number.
    /// </summary>
    public void FinishedRotateAnimation(GameObject tmpObj) {
        string cardName = tmpObj.name;
        int CardNum;
        string CardStr = cardName.Substring(4);
        CardNum = int.Parse(CardStr);
        // The sprites are loaded again on every call, and their order has to match the values
        // stored in cardIndexList.
        Sprite[] iconListUp = Resources.LoadAll<Sprite>("Res/New/GamePlay/SmallCard");

        string strLog = string.Format("CardIndex = {0}", CardNum);

        tmpObj.GetComponent<UI2DSprite>().sprite2D = iconListUp[cardIndexList[CardNum - 1]];

        UIButton tmpBtn = tmpObj.transform.GetComponent<UIButton>();

        tmpBtn.normalSprite2D = iconListUp[cardIndexList[CardNum - 1]];

        // Only the card whose number equals maxCardCount ends the reveal and switches the screen
        // to arranging.
        if (GettingCardIndex(tmpObj) == maxCardCount)
        {
            string SpeicalCardType = GetPrefs("SpecialCardIndex");
            string CardThrowState = GetPrefs("CardThrowState");
            string isRestored = GetPrefs("RestoredStatus");
            // The start times are stamped in UTC only for a round in progress that was not
            // restored; a restored session leaves the times already stored under these keys as
            // they are.
            if (CardThrowState == "Progressing" && isRestored != "True")
            {
                DateTime time = DateTime.UtcNow;
                SetPrefs("CardStartTime", time.ToString());
                SetPrefs("StartTime", time.ToString());
            }
            // "None" means no special hand: the reveal coroutine is stopped, the prompt label is
            // shown, and StartPleasePlayLabel later opens the arrange panel. StopCoroutine with a
            // name only stops a coroutine that was started with that same string.
            if (SpeicalCardType.Equals("None"))
            {
                StopCoroutine("InitCardWithAnimation");

                // Show Please Play Label
                if (GetPrefs("effectmusic") == "on")
                {
                    AudioSource objSound = lblPleasePlay.gameObject.GetComponent<AudioSource>();
                    objSound.mute = false;
                }
                else
                {
                    // Any effectmusic value other than "on" mutes the label's sound.
                    AudioSource objSound = lblPleasePlay.gameObject.GetComponent<AudioSource>();
                    objSound.mute = true;
                }

                lblPleasePlay.gameObject.SetActive(true);
                StartCoroutine("StartPleasePlayLabel");
            }
            else
            {
                GameObject tmpObject;
                // Hides SpecialCardTitle_1 to SpecialCardTitle_14 so that only the title named by
                // the stored SpecialCardIndex ends up visible. A missing child makes Find return
                // null and the .gameObject access throw.
                for (int i = 1; i < 15; i++)
                {
                    string specialCardStr = "SpecialCardTitle_" + i.ToString();
                    tmpObject = SpecialCardAlertPanel.transform.Find(specialCardStr).gameObject;
                    UISprite tmpSprite = tmpObject.gameObject.GetComponent<UISprite>();
                    tmpSprite.gameObject.SetActive(false);
                }

                string specialCardStr2 = "SpecialCardTitle_" + GetPrefs("SpecialCardIndex");
                tmpObject = SpecialCardAlertPanel.transform.Find(specialCardStr2).gameObject;
                UISprite tSprite = tmpObject.gameObject.GetComponent<UISprite>();
                tSprite.gameObject.SetActive(true);

                SpecialCardAlertPanel.gameObject.SetActive(true);
            }
            // The row cancel, throw and withdraw controls start hidden in both branches;
            // PushUpCardsToPan and CheckThrowedCard show them again as rows fill.
            btnCancel1.gameObject.SetActive(false);
            btnCancel2.gameObject.SetActive(false);
            btnCancel3.gameObject.SetActive(false);
            btnWithDrawCard.gameObject.SetActive(false);
            btnThrowCard.gameObject.SetActive(false);
            txtErrorSentence.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets each player panel's arranging or finished sprite from the round snapshot stored as JSON
    /// under RoomAllData.
    /// </summary>
    public void DisplayPlayersCardState()
    {

        string roomDatas = GetPrefs("RoomAllData");
        poker.Core.Packet.RoundInfo RoundData = JsonUnity.JsonUnityDecode<poker.Core.Packet.RoundInfo>(roomDatas);

        string CurRoundStr = GetPrefs("CurRoundNumber");
        // Skips the update when the snapshot belongs to a round other than the one stored locally,
        // compared as strings.
        if (CurRoundStr != RoundData.playtable.roundIndex.ToString())
            return;


        // Nothing is shown before any card objects exist.
        if (CardList.Count == 0)
            return;

        for (int i = 0; i < RoundData.playtable.playerList.Count; i++)
        {
            string user_nickname = RoundData.playtable.playerList[i].nickName;
            bool isCardArrangeComplete = false;

            UISprite arrangCompleteSprite;
            UISprite arrangSprite;

            // A player counts as finished only with three layer entries and the ready flag set;
            // either one alone still shows the arranging sprite.
            if (RoundData.playtable.playerList[i].layerCardList.Count == 3 && RoundData.playtable.playerList[i].isGameReady)
            {
                isCardArrangeComplete = true;
            }

            // Panels are matched by the text of their UserName label, not by seat. A player with
            // no matching panel changes nothing, and every panel showing that name is updated.
            for (int j = 0; j < Common.MaxGamePlayerCount; j++)
            {
                UILabel tmpLabUI = playerPanels[j].transform.Find("UserName").gameObject.GetComponent<UILabel>();

                if (tmpLabUI.text == user_nickname)
                {
                    arrangCompleteSprite =
                    playerPanels[j].transform.Find("CardArrangeComplete").gameObject.GetComponent<UISprite>();
                    arrangSprite =
                    playerPanels[j].transform.Find("CardArrange").gameObject.GetComponent<UISprite>();

                    if (isCardArrangeComplete)
                    {
                        arrangSprite.gameObject.SetActive(false);
                        arrangCompleteSprite.gameObject.SetActive(true);
                    }
                    else
                    {
                        arrangSprite.gameObject.SetActive(true);
                        arrangCompleteSprite.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    IEnumerator StartPleasePlayLabel()
    {
        // Keeps the prompt up for 1.5 seconds, then swaps it for the arrange panel and starts
        // TimeCounter by name.
        WaitForSeconds ws = new WaitForSeconds(1.5f);
        yield return ws;
        lblPleasePlay.gameObject.SetActive(false);
        arrangPanel.gameObject.SetActive(true);
        StartCoroutine("TimeCounter");
        StopCoroutine("StartPleasePlayLabel");
    }

    /// <summary>
    /// Returns the number after the object's first four characters, the same 1-based number used to
    /// index CardList and cardIndexList and stored in selectedCards_N; a non-numeric suffix throws.
    /// </summary>
    private int GettingCardIndex(GameObject tmpObj)
    {
        string tmpObjName = tmpObj.name;
        string tmpStr = tmpObjName.Substring(4);
        return int.Parse(tmpStr);
    }

    /// <summary>
    /// Updates the drag selection from 1-based PlayerPrefs positions, where 0 means not set:
    /// startIndex is where the touch began, newIndex is where it is now, and oldIndex is where it
    /// was on the previous call. Cards between start and current are highlighted and added to
    /// newSelectedCardList, and cards left over from a longer earlier drag are taken back off.
    /// </summary>
    public void SetSelectedCard()
    {
        /** Select card from touched to dragged */
        int startIndex = PlayerPrefs.GetInt("startIndex", 0);
        int newIndex = PlayerPrefs.GetInt("newIndex", 0);
        int oldIndex = PlayerPrefs.GetInt("oldIndex", 0);
        
        if (startIndex == 0 || newIndex == 0)
            return;

        int tmpIndex = -1;
        // Swaps the ends so the loop always runs upward; a drag from 6 back to 2 covers positions
        // 2 to 6.
        if (newIndex < startIndex)
        {
            tmpIndex = newIndex;
            newIndex = startIndex;
            startIndex = tmpIndex;
        }
        for (int i = startIndex; i <= newIndex; i++)
        {
            // Cards already in the selection are skipped, so repeated calls during one drag add no
            // duplicates, and cards already placed in any row are never selectable.
            GameObject selectedObj = newSelectedCardList.Find(w => w.gameObject == CardList[i - 1].gameObject);
            if (selectedObj == null)
            {
                if (selectedCards_1.Contains(GettingCardIndex(CardList[i - 1])))
                    continue;

                if (selectedCards_2.Contains(GettingCardIndex(CardList[i - 1])))
                    continue;

                if (selectedCards_3.Contains(GettingCardIndex(CardList[i - 1])))
                    continue;

                newSelectedCardList.Add(CardList[i - 1]);

                UIButton tmpBtn = CardList[i - 1].GetComponent<UIButton>();
                // Hover state marks the card as selected on screen; TouchCard sets it back to
                // Normal.
                tmpBtn.state = UIButtonColor.State.Hover;
                tmpBtn.SetState(UIButtonColor.State.Hover, true);
            }
        }

        if (oldIndex == 0)
            return;

        // Handles an earlier drag end that lay below the current range. One card is taken from the
        // end of newSelectedCardList per position given back, on the assumption that the cards
        // added last are the farthest ones.
        if (oldIndex < startIndex)
        {
            for (; oldIndex < startIndex; oldIndex++)
            {
                if (newSelectedCardList.Count != 0)
                {
                    GameObject tmpObj = newSelectedCardList[newSelectedCardList.Count - 1];

                    UIButton tmpBtn = tmpObj.GetComponent<UIButton>();
                    tmpBtn.SetState(UIButtonColor.State.Normal, true);
                    newSelectedCardList.Remove(tmpObj);
                }
            }
        }

        // Example: start 3, previous end 7, now 5 removes two cards from the end, which are those
        // at 6 and 7 when they were added one step at a time.
        if (oldIndex > newIndex)
        {
            for (; oldIndex > newIndex; oldIndex--)
            {
                if (newSelectedCardList.Count != 0)
                {
                    GameObject tmpObj = newSelectedCardList[newSelectedCardList.Count - 1];

                    UIButton tmpBtn = tmpObj.GetComponent<UIButton>();
                    tmpBtn.SetState(UIButtonColor.State.Normal, true);
                    newSelectedCardList.Remove(tmpObj);
                }
            }
        }
    }

    /// <summary>
    /// Applies a finished touch or drag by toggling each card in newSelectedCardList: it is pushed
    /// up if it is not in selectedAllCards and pushed down if it is. A tap with no drag selection
    /// falls back to the card at startIndex. Afterwards the selection is cleared and oldIndex and
    /// IsClick are reset so the next gesture starts fresh.
    /// </summary>
    public void TouchCard()
    {
        int isClick = PlayerPrefs.GetInt("IsClick", 0);
        
        if (isClick != 0)    // This is to make sure that the DragMove is catched.
        {
            if (newSelectedCardList.Count == 0)
            {
                int startIndex = PlayerPrefs.GetInt("startIndex", 0);
                // Needs startIndex to hold a 1-based position; 0 would give index -1.
                newSelectedCardList.Add(CardList[startIndex - 1]);
            }

            for (int i = 0; i < newSelectedCardList.Count; i++)
            {
                int nCardIndex = GettingCardIndex(newSelectedCardList[i]);
                // Find returns 0 when nothing matches, and card numbers start at 1, so 0 means the
                // card is not pushed up yet.
                int nFindIndex = selectedAllCards.Find(delegate(int w)
                {
                    return w == nCardIndex;
                });

                if (nFindIndex == 0)
                {
                    PushUpCard(newSelectedCardList[i]);
                }
                else
                {
                    PushDownCard(newSelectedCardList[i]);
                }

                UIButton tmpBtn = newSelectedCardList[i].GetComponent<UIButton>();
                tmpBtn.SetState(UIButtonColor.State.Normal, true);
            }
            newSelectedCardList.Clear();

            /** Formatting information for DragMove */
            PlayerPrefs.SetInt("oldIndex", 0);
            PlayerPrefs.SetInt("IsClick", 0);
        }
    }

    /// <summary>
    /// Selection-sorts the values into sortedCardIndexList, ascending by value % 13 and breaking
    /// ties by value / 13. Example: 14, 1 and 27 all give 1 and come out as 1, 14, 27; 0 sorts
    /// before 12. The input is copied and left unchanged, and it must not be empty because element
    /// 0 is read before the count is checked. While m_bStartFlag is set, one entry per card is
    /// appended to CardIndexListTemp_Idx, and the flag is cleared after a single sort.
    /// </summary>
    private void SortCard(List<int> tmpIntArray)
    {
        List<int> tmpIntArray1 = new List<int>();
        sortedCardIndexList = new List<int>();
        for (int i = 0; i < tmpIntArray.Count; i++)
            tmpIntArray1.Add(tmpIntArray[i]);

        int minCardNumber;
        int index = 0;
        do
        {
            minCardNumber = tmpIntArray1[0];
            for (int i = 0; i < tmpIntArray1.Count; i++)
            {
                index = i;
                if (minCardNumber % 13 > tmpIntArray1[i] % 13)
                {
                    minCardNumber = tmpIntArray1[i];
                    index = i;
                }
                else
                {
                    if (minCardNumber % 13 == tmpIntArray1[i] % 13 && minCardNumber / 13 > tmpIntArray1[i] / 13)
                    {
                        minCardNumber = tmpIntArray1[i];
                        index = i;   
                    }
                }
            }

            sortedCardIndexList.Add(minCardNumber);
            // Remove drops only the first equal value, so a duplicated value is emitted once per
            // occurrence.
            tmpIntArray1.Remove(minCardNumber);

            if (m_bStartFlag == true)
            {
                CardIndexListTemp_Idx.Add(index);
            }

        } while (tmpIntArray1.Count != 0);
        m_bStartFlag = false;
    }

    /// <summary>
    /// Uses the same ascending order as SortCard but writes to sortedCardIndexList_ForStraight and
    /// never touches CardIndexListTemp_Idx or m_bStartFlag, so it can run at any time without
    /// changing that index list.
    /// </summary>
    private void SortCard_ForStraigt(List<int> tmpIntArray)
    {
        List<int> tmpIntArray1 = new List<int>();
        sortedCardIndexList_ForStraight = new List<int>();
        for (int i = 0; i < tmpIntArray.Count; i++)
            tmpIntArray1.Add(tmpIntArray[i]);

        do
        {
            int minCardNumber = tmpIntArray1[0];
            for (int i = 0; i < tmpIntArray1.Count; i++)
            {
                if (minCardNumber % 13 > tmpIntArray1[i] % 13)
                {
                    minCardNumber = tmpIntArray1[i];
                }
                else
                {
                    if (minCardNumber % 13 == tmpIntArray1[i] % 13 && minCardNumber / 13 > tmpIntArray1[i] / 13)
                    {
                        minCardNumber = tmpIntArray1[i];
                    }
                }
            }

            sortedCardIndexList_ForStraight.Add(minCardNumber);
            tmpIntArray1.Remove(minCardNumber);
        } while (tmpIntArray1.Count != 0);
    }

    /// <summary>
    /// Pushes up every card whose CardIndexListTemp_Idx entry is not -1, walking as many entries as
    /// CardIndexListTemp has, so CardIndexListTemp_Idx must be at least that long. The auto-fill in
    /// the TouchPan methods calls it so that all remaining cards are pushed up for the following
    /// PushUpCardsToPan.
    /// </summary>
    private void CardsPushup()
    {
        for (int i = 0; i < CardIndexListTemp.Count; i++)
        {
            int index = CardIndexListTemp_Idx[i];
            if (index == -1)
                continue;

            PushUpCard(CardList[index]);
        }
    }

    /// <summary>
    /// Places the pushed-up cards into the 3-slot row 1. Outside mode 5, once row 1 is full and the
    /// remaining cards exactly fill the free slots of row 2 or row 3, they are pushed up and placed
    /// there. Example: rows 1 and 3 full, row 2 empty and 5 cards left gives 5 == 5 - 0, so row 2
    /// is filled.
    /// </summary>
    public void TouchPan1()
    {
        PushUpCardsToPan(1, btnCancel1, selectedCards_1, 3);

        int cardGameMode = int.Parse(GetPrefs("CardGameMode"));
        if (cardGameMode == 5)
            return;

        if (selectedCards_1.Count == 3)
        {
            // Counts CardIndexListTemp entries other than -1 as the cards still available.
            int restCardCount = CardIndexListTemp.Where(x => x != -1).Count();
            if (cardGameMode == 5)
                restCardCount = restCardCount - 3;

            if (restCardCount == 5 - selectedCards_2.Count)
            {
                CardsPushup();
                PushUpCardsToPan(2, btnCancel2, selectedCards_2, 5);
            }
            if (restCardCount == 5 - selectedCards_3.Count)
            {
                CardsPushup();
                PushUpCardsToPan(3, btnCancel3, selectedCards_3, 5);
            }
        }
    }

    /// <summary>
    /// Follows the TouchPan1 pattern for the 5-slot row 2, auto-filling row 1 or row 3 from the
    /// leftover cards once row 2 holds 5.
    /// </summary>
    public void TouchPan2()
    {
        PushUpCardsToPan(2, btnCancel2, selectedCards_2, 5);

        int cardGameMode = int.Parse(GetPrefs("CardGameMode"));
        if (cardGameMode == 5)
            return;

        if (selectedCards_2.Count == 5)
        {
            int restCardCount = CardIndexListTemp.Where(x => x != -1).Count();
            if (cardGameMode == 5)
                restCardCount = restCardCount - 3;

            if (restCardCount == 3 - selectedCards_1.Count)
            {
                CardsPushup();
                PushUpCardsToPan(1, btnCancel1, selectedCards_1, 3);
            }
            if (restCardCount == 5 - selectedCards_3.Count)
            {
                CardsPushup();
                PushUpCardsToPan(3, btnCancel3, selectedCards_3, 5);
            }
        }
    }

    /// <summary>
    /// Follows the same pattern for row 3, and after auto-filling row 1 it also recomputes the
    /// remaining cards and groups.
    /// </summary>
    public void TouchPan3()
    {
        PushUpCardsToPan(3, btnCancel3, selectedCards_3, 5);

        int cardGameMode = int.Parse(GetPrefs("CardGameMode"));
        if (cardGameMode == 5)
            return;

        if (selectedCards_3.Count == 5)
        {
            int restCardCount = CardIndexListTemp.Where(x => x != -1).Count();
            if (cardGameMode == 5)
                restCardCount = restCardCount - 3;

            if (restCardCount == 3 - selectedCards_1.Count)
            {
                CardsPushup();
                PushUpCardsToPan(1, btnCancel1, selectedCards_1, 3);
                GetRestCards();
                GetCardGroups();
            }
            if (restCardCount == 5 - selectedCards_2.Count)
            {
                CardsPushup();
                PushUpCardsToPan(2, btnCancel2, selectedCards_2, 5);
            }
        }
    }

    /// <summary>
    /// Moves the pushed-up cards into a row. Only maxCount minus the cards already there fit, so
    /// the highest-ranked values are kept and the card objects with the lowest numbers drop back to
    /// the hand line at y -170. Each placed card is tweened to the next free slot, given a draw
    /// depth, and recorded by card number in selectedCards_N and by value in selectedCardsNumber_N.
    /// After the rest and groups are recomputed, a full 13-card arrangement triggers
    /// CheckThrowedCard.
    /// </summary>
    private void PushUpCardsToPan(int panIndex, UISprite btnCancel, List<int> tmpSelectedCards, int maxCount)
    { if (GetPrefs("effectmusic") == "on")
       {
           objChatMsg.GetComponent<AudioSource>().Play();
       }

        int maxLength = 0;
        int currentLength = tmpSelectedCards.Count;
        // Example: row 2 already holding 3 cards leaves 2 free slots.
        maxLength = maxCount - currentLength;

        // The click sound still plays when nothing is pushed up and the method returns here.
        if (selectedAllCards.Count == 0)
            return;

        List<int> tmpValues = new List<int>();
        List<int> tmpCardIndexes = new List<int>();
        for (int i = 0; i < selectedAllCards.Count; i++)
        {
            tmpCardIndexes.Add(selectedAllCards[i]);
            // cardIndexList maps a 1-based card number to its value, so tmpCardIndexes and
            // tmpValues start out parallel.
            tmpValues.Add(cardIndexList[selectedAllCards[i] - 1]);
        }

        SortCard(tmpValues);
        // From here selectedAllCards holds card values, not card numbers, and refers to the same
        // list object as sortedCardIndexList unless it is replaced below.
        selectedAllCards = sortedCardIndexList;

        tmpCardIndexes.Sort();


        List<int> tmpKeptCards = new List<int>();
        if (selectedAllCards.Count > maxLength)
        {
            // Keeps the last maxLength entries of the ascending list, highest first. Example: 4
            // cards into a row with 2 free keeps the top two values, and the two card objects with
            // the lowest numbers move down.
            for (int i = selectedAllCards.Count - 1; i >= selectedAllCards.Count - maxLength; i--)
            {
                tmpKeptCards.Add(selectedAllCards[i]);
            }

            for (int i = 0; i < selectedAllCards.Count - maxLength; i++)
            {
                // Moves the disabled cards down.
                CardList[tmpCardIndexes[i] - 1].transform.DOLocalMoveY(-170f, 0.4f);
            }

            selectedAllCards.Clear();
            selectedAllCards = tmpKeptCards;
        }

        btnCancel.gameObject.SetActive(true);
        for (int i = 0; i < selectedAllCards.Count; i++)
        {
            // The card objects are taken from the highest positions in tmpCardIndexes, while the
            // values come from the rank-sorted list, so object and value are paired by order, not
            // by identity.
            int tmpIndex = tmpCardIndexes[tmpCardIndexes.Count - selectedAllCards.Count + i] - 1;
            // The slot x is the row's start plus its offset times the slot number, so new cards
            // follow any already in the row.
            CardList[tmpIndex].transform.DOLocalMoveX(panXPositions[panIndex - 1] + panCardOffSet[panIndex - 1] * (currentLength + i), 0.4f);
            CardList[tmpIndex].transform.DOLocalMoveY(panYPositions[panIndex - 1], 0.4f);

            // Depths run 1-3 for row 1, 6-10 for row 2 and 11-15 for row 3. Example: row 2 with 2
            // cards present gives the first new card 5 + 2 + 1 = 8, so later slots draw on top.
            CardList[tmpIndex].GetComponent<UI2DSprite>().depth = (panIndex - 1) * 5 + (currentLength + i) + 1;
            
            int nCardIndex = GettingCardIndex(CardList[tmpIndex]);

            // The two lists of the row grow together, one card number and one value per slot; a
            // panIndex outside 1 to 3 records nothing.
            switch (panIndex)
            {
                case 1:
                    {
                        selectedCards_1.Add(nCardIndex);
                        selectedCardsNumber_1.Add(selectedAllCards[i]);
                        break;
                    }
                case 2:
                    {
                        selectedCards_2.Add(nCardIndex);
                        selectedCardsNumber_2.Add(selectedAllCards[i]);
                        break;
                    }
                case 3:
                    {
                        selectedCards_3.Add(nCardIndex);
                        selectedCardsNumber_3.Add(selectedAllCards[i]);
                        break;
                    }
            }
            
        }

        // Clears whichever list selectedAllCards now refers to, which is sortedCardIndexList
        // itself when no cards were trimmed.
        selectedAllCards.Clear();

        GetRestCards();

        GetCardGroups();

        // 3 + 5 + 5 = 13 means every row is full.
        if (selectedCards_1.Count + selectedCards_2.Count + selectedCards_3.Count == 13)
        {
            CheckThrowedCard();
        }
    }

    /// <summary>
    /// Reports whether a card value, not a card number, is already placed in any row.
    /// </summary>
    private bool CheckExistCard(int cardNum)
    {
        if (selectedCardsNumber_1.Contains(cardNum))
            return true;

        if (selectedCardsNumber_2.Contains(cardNum))
            return true;

        if (selectedCardsNumber_3.Contains(cardNum))
            return true;

        return false;
    }

    /// <summary>
    /// Checks a full arrangement. Each row's best combination is found, row 2 must rank below row 3
    /// and row 1 below row 2, and the throw button is enabled only when both hold. Equal categories
    /// are decided by the first group of that category, or by the whole row when it has none, and
    /// an exact tie counts as failing.
    /// </summary>
    private void CheckThrowedCard()
    {
        bool Left_not_greater_flag = false;
        bool Center_not_greater_flag = false;

        int CompareResult = 0;

        // Combinations are listed weakest to strongest, so the index is the strength: Two 0,
        // TwoPair 1, Three 2, Straight 3, Flash 4, ThreeTwo 5, Four 6, RoyalFlash 7, Five 8.
        // "One", meaning no combination, maps to -1.
        List<string> CategoryList = new List<string>();

        string MaxIn1 = "One";
        string MaxIn2 = "One";
        string MaxIn3 = "One";
        CategoryList.Add("Two"); CategoryList.Add("TwoPair");
        CategoryList.Add("Three"); CategoryList.Add("Straight");
        CategoryList.Add("Flash"); CategoryList.Add("ThreeTwo");
        CategoryList.Add("Four"); CategoryList.Add("RoyalFlash"); CategoryList.Add("Five");

        // The checks run weakest first and each match overwrites the name, so the last true check
        // gives the row's category; row 1 is only tested for Two and Three.
        if (Check_TwoCard(1, selectedCardsNumber_1))
            MaxIn1 = "Two";

        if (Check_ThreeCard(1, selectedCardsNumber_1))
            MaxIn1 = "Three";


        // if 5 cards in Center Panel
        if (Check_TwoCard(2, selectedCardsNumber_2))
            MaxIn2 = "Two";

        if (Check_TwoTwoCard(2, TwoCard_2))
            MaxIn2 = "TwoPair";

        if (Check_ThreeCard(2, selectedCardsNumber_2))
            MaxIn2 = "Three";

        if (Check_StraightCard(2, selectedCardsNumber_2))
            MaxIn2 = "Straight";

        if (Check_FlashCard(2, selectedCardsNumber_2))
            MaxIn2 = "Flash";

        if (Check_ThreeTwoCard(2, TwoCard_2, ThreeCard_2))
            MaxIn2 = "ThreeTwo";

        if (Check_FourCard(2, selectedCardsNumber_2))
            MaxIn2 = "Four";

        if (Check_StraightFlashCard(2, StraightCard_2, FlashCard_2))
            MaxIn2 = "RoyalFlash";

        if (Check_FiveCard(2, selectedCardsNumber_2))
            MaxIn2 = "Five";


        // if 5 cards in Right Panel
        if (Check_TwoCard(3, selectedCardsNumber_3))
            MaxIn3 = "Two";

        if (Check_TwoTwoCard(3, TwoCard_3))
            MaxIn3 = "TwoPair";

        if (Check_ThreeCard(3, selectedCardsNumber_3))
            MaxIn3 = "Three";

        if (Check_StraightCard(3, selectedCardsNumber_3))
            MaxIn3 = "Straight";

        if (Check_FlashCard(3, selectedCardsNumber_3))
            MaxIn3 = "Flash";

        if (Check_ThreeTwoCard(3, TwoCard_3, ThreeCard_3))
            MaxIn3 = "ThreeTwo";

        if (Check_FourCard(3, selectedCardsNumber_3))
            MaxIn3 = "Four";

        if (Check_StraightFlashCard(3, StraightCard_3, FlashCard_3))
            MaxIn3 = "RoyalFlash";

        if (Check_FiveCard(3, selectedCardsNumber_3))
            MaxIn3 = "Five";


        // AllGroups2 and AllGroups3 are built in the same order as CategoryList, so AllGroupsN[id]
        // is the group list for category id. This holds only if they were empty beforehand, since
        // they are appended here and cleared in FormatCardGroupN. AllGroups1 holds just Two and
        // Three.
        AllGroups1.Add(TwoCard_1);
        AllGroups1.Add(ThreeCard_1);

        AllGroups2.Add(TwoCard_2);
        AllGroups2.Add(TwoTwoCard_2);
        AllGroups2.Add(ThreeCard_2);
        AllGroups2.Add(StraightCard_2);
        AllGroups2.Add(FlashCard_2);
        AllGroups2.Add(ThreeTwoCard_2);
        AllGroups2.Add(FourCard_2);
        AllGroups2.Add(StraightFlashCard_2);
        AllGroups2.Add(FiveCard_2);

        AllGroups3.Add(TwoCard_3);
        AllGroups3.Add(TwoTwoCard_3);
        AllGroups3.Add(ThreeCard_3);
        AllGroups3.Add(StraightCard_3);
        AllGroups3.Add(FlashCard_3);
        AllGroups3.Add(ThreeTwoCard_3);
        AllGroups3.Add(FourCard_3);
        AllGroups3.Add(StraightFlashCard_3);
        AllGroups3.Add(FiveCard_3);

        int id1 = -1, id2 = -1, id3 = -1;
        if (MaxIn1 != "One")
            id1 = CategoryList.FindIndex(w => w.StartsWith(MaxIn1));

        if (MaxIn2 != "One")
            id2 = CategoryList.FindIndex(w => w.StartsWith(MaxIn2));

        if (MaxIn3 != "One")
            id3 = CategoryList.FindIndex(w => w.StartsWith(MaxIn3));

        // Row 3 must outrank row 2. A stronger category decides at once, and an equal one falls
        // through to comparing cards.
        if (id2 > id3)
        {
            Center_not_greater_flag = false;
        }
        else if (id2 < id3)
        {
            Center_not_greater_flag = true;
        }
        else
        {
            List<int> tmpMaxComp1 = new List<int>();
            List<int> tmpMaxComp2 = new List<int>();

            // With no combination the whole row is compared; otherwise the first group of that
            // category is.
            if (id2 == -1)
                tmpMaxComp1 = selectedCardsNumber_2;
            else
                tmpMaxComp1 = AllGroups2[id2][0];

            if (id3 == -1)
                tmpMaxComp2 = selectedCardsNumber_3;
            else
                tmpMaxComp2 = AllGroups3[id3][0];

            // For ThreeTwo only the triples are compared.
            if (MaxIn2 == "ThreeTwo")
            {
                CompareResult = CompareLists(ThreeCard_2[0], ThreeCard_3[0]);
                Center_not_greater_flag = GetCompareResultFlag(CompareResult);
            }
            else
            {
                CompareResult = CompareLists(tmpMaxComp1, tmpMaxComp2);
                Center_not_greater_flag = GetCompareResultFlag(CompareResult);
            }

            int nCardGameMode = int.Parse(GetPrefs("CardGameMode"));
            int ManCount = int.Parse(GetPrefs("ManCount"));

            // In mode 5, or with five or more players, two rows that are both Flash (id 4) are
            // re-ranked by the pairs inside them, and that result replaces the plain flush
            // comparison.
            if (nCardGameMode == 5 || ManCount >= 5)
            {
                if (id2 == 4)
                {
                    string MaxIn2_16Card = "One";
                    string MaxIn3_16Card = "One";

                    {

                        if (Check_TwoCard(2, selectedCardsNumber_2))
                            MaxIn2_16Card = "Two";

                        if (Check_TwoTwoCard(2, TwoCard_2))
                            MaxIn2_16Card = "TwoPair";

                        if (Check_TwoCard(3, selectedCardsNumber_3))
                            MaxIn3_16Card = "Two";

                        if (Check_TwoTwoCard(3, TwoCard_3))
                            MaxIn3_16Card = "TwoPair";


                        int id2_2 = -1, id3_3 = -1;
                        if (MaxIn2_16Card != "One")
                            id2_2 = CategoryList.FindIndex(w => w.StartsWith(MaxIn2_16Card));

                        if (MaxIn3_16Card != "One")
                            id3_3 = CategoryList.FindIndex(w => w.StartsWith(MaxIn3_16Card));

                        if (id2_2 > id3_3)
                        {
                            Center_not_greater_flag = false;
                        }
                        else if (id2_2 < id3_3)
                        {
                            Center_not_greater_flag = true;
                        }
                        else
                        {
                            List<int> tmpMaxComp1_2 = new List<int>();
                            List<int> tmpMaxComp2_2 = new List<int>();

                            if (id2_2 == -1)
                                tmpMaxComp1_2 = selectedCardsNumber_2;
                            else
                                tmpMaxComp1_2 = AllGroups2[id2_2][0];

                            if (id3_3 == -1)
                                tmpMaxComp2_2 = selectedCardsNumber_3;
                            else
                                tmpMaxComp2_2 = AllGroups3[id3_3][0];

                            CompareResult = CompareLists(tmpMaxComp1_2, tmpMaxComp2_2);
                            Center_not_greater_flag = GetCompareResultFlag(CompareResult);
                        }
                    }
                }
            }
        }

        if (Center_not_greater_flag == true)
        {
            // Row 1 is compared with row 2 only when row 2 passed; otherwise Left_not_greater_flag
            // stays false.
            if (id1 > id2)
            {
                Left_not_greater_flag = false;
            }
            else if (id1 < id2)
            {
                Left_not_greater_flag = true;
            }
            else
            {
                List<int> tmpMaxComp1 = new List<int>();
                List<int> tmpMaxComp2 = new List<int>();

                // Row 1's Three has category index 2 but sits at AllGroups1[1], hence the remap;
                // its Two at index 0 lines up directly.
                if (id1 == -1)
                    tmpMaxComp1 = selectedCardsNumber_1;
                else if (id1 == 2)
                    tmpMaxComp1 = AllGroups1[1][0];
                else
                    tmpMaxComp1 = AllGroups1[id1][0];

                if (id2 == -1)
                    tmpMaxComp2 = selectedCardsNumber_2;
                else
                    tmpMaxComp2 = AllGroups2[id2][0];

                CompareResult = CompareLists(tmpMaxComp1, tmpMaxComp2);
                Left_not_greater_flag = GetCompareResultFlag(CompareResult);
            }
        }

        // Both outcomes show the throw and withdraw buttons; a failed check leaves throw disabled
        // and shows the error text.
        if (Left_not_greater_flag && Center_not_greater_flag)
        {
            btnThrowCard.gameObject.SetActive(true);
            btnThrowCard.GetComponent<UIButton>().isEnabled = true;
            btnWithDrawCard.gameObject.SetActive(true);
            txtErrorSentence.gameObject.SetActive(false);
        }
        else
        {
            btnThrowCard.gameObject.SetActive(true);
            btnThrowCard.GetComponent<UIButton>().isEnabled = false;
            btnWithDrawCard.gameObject.SetActive(true);
            txtErrorSentence.gameObject.SetActive(true);
        }

        // In mode 5 every check also recomputes the leftover cards, clears oldPosition and runs
        // PushLeftRightCard.
        int cardGameMode = int.Parse(GetPrefs("CardGameMode"));
        if (cardGameMode == 5)
        {
            GetRestCards();
            oldPosition.Clear();
            PushLeftRightCard();
        }
    }

    /// <summary>
    /// Only 2, meaning the second list ranks higher, passes; 1 and an exact tie (0) both fail.
    /// </summary>
    private bool GetCompareResultFlag(int compareResult)
    {
        if (compareResult == 2)
            return true;

        if (compareResult == 1)
            return false;

        return false;
    }

    /// <summary>
    /// Sorts both hands highest rank first and compares value % 13 position by position. The first
    /// difference returns 1 when tmpList1 is higher or 2 when tmpList2 is; with all ranks equal,
    /// value / 13 of the top cards decides, and 0 is a full tie. Example: [12, 3] against [25, 5]
    /// compares 12,3 with 12,5 and returns 2. tmpList2 must be at least as long as tmpList1, and
    /// the callers' lists stay unchanged.
    /// </summary>
    private int CompareLists(List<int> tmpList1, List<int> tmpList2)
    {
        tmpList1 = SimpleSort(tmpList1);
        tmpList2 = SimpleSort(tmpList2);
        for (int i = 0; i < tmpList1.Count; i++)
        {
            if (tmpList1[i] % 13 > tmpList2[i] % 13)
            {
                return 1;
            }
            else if (tmpList1[i] % 13 < tmpList2[i] % 13)
            {
                return 2;
            }
        }

        if (tmpList1[0] / 13 > tmpList2[0] / 13)
            return 1;
        else if (tmpList1[0] / 13 < tmpList2[0] / 13)
            return 2;

        return 0;
    }

    /// <summary>
    /// Returns a new list ordered by value % 13, highest first. Equal ranks keep their input order
    /// because only a strictly higher rank replaces the current pick. Example: 3, 16, 12 gives 12,
    /// 3, 16, since 16 also has rank 3. Empty input throws at element 0.
    /// </summary>
    private List<int> SimpleSort(List<int> tmpSimpleArray)
    {
        List<int> tmpIntArray1 = new List<int>();
        List<int> tmpIntArray2 = new List<int>();
        for (int i = 0; i < tmpSimpleArray.Count; i++)
            tmpIntArray2.Add(tmpSimpleArray[i]);

        do
        {
            int maxCardNumber = tmpIntArray2[0];
            for (int i = 0; i < tmpIntArray2.Count; i++)
            {
                if (maxCardNumber % 13 < tmpIntArray2[i] % 13)
                {
                    maxCardNumber = tmpIntArray2[i];
                }
            }

            tmpIntArray1.Add(maxCardNumber);
            tmpIntArray2.Remove(maxCardNumber);
        } while (tmpIntArray2.Count != 0);

        return tmpIntArray1;
    }

    /// <summary>
    /// Resets row 1's placement and combination lists, AllGroups1 included, so CheckThrowedCard
    /// rebuilds its index mapping from empty.
    /// </summary>
    private void FormatCardGroup1()
    {
        AllGroups1.Clear();
        selectedCardsNumber_1.Clear();
        selectedCards_1.Clear();

        TwoCard_1.Clear();
        ThreeCard_1.Clear();
    }

    /// <summary>
    /// Resets row 2 the same way, covering all nine five-card categories.
    /// </summary>
    private void FormatCardGroup2()
    {
        AllGroups2.Clear();
        selectedCardsNumber_2.Clear();
        selectedCards_2.Clear();

        TwoCard_2.Clear();
        TwoTwoCard_2.Clear();
        ThreeCard_2.Clear();
        StraightCard_2.Clear();
        FlashCard_2.Clear();
        ThreeTwoCard_2.Clear();
        FourCard_2.Clear();
        StraightFlashCard_2.Clear();
        FiveCard_2.Clear();
    }

    private void FormatCardGroup3()
    {
        AllGroups3.Clear();
        selectedCardsNumber_3.Clear();
        selectedCards_3.Clear();

        TwoCard_3.Clear();
        TwoTwoCard_3.Clear();
        ThreeCard_3.Clear();
        StraightCard_3.Clear();
        FlashCard_3.Clear();
        ThreeTwoCard_3.Clear();
        FourCard_3.Clear();
        StraightFlashCard_3.Clear();
        FiveCard_3.Clear();
    }

    /// <summary>
    /// Clears the row's index-based group lists, which are kept apart from the value-based ones;
    /// the ClosePan methods reset both.
    /// </summary>
    private void FormatCardGroup1_Idx()
    {
        TwoCard_1_Idx.Clear();
        ThreeCard_1_Idx.Clear();
    }

    private void FormatCardGroup2_Idx()
    {
        TwoCard_2_Idx.Clear();
        TwoTwoCard_2_Idx.Clear();
        ThreeCard_2_Idx.Clear();
        StraightCard_2_Idx.Clear();
        FlashCard_2_Idx.Clear();
        ThreeTwoCard_2_Idx.Clear();
        FourCard_2_Idx.Clear();
        StraightFlashCard_2_Idx.Clear();
        FiveCard_2_Idx.Clear();
    }

    private void FormatCardGroup3_Idx()
    {
        TwoCard_3_Idx.Clear();
        TwoTwoCard_3_Idx.Clear();
        ThreeCard_3_Idx.Clear();
        StraightCard_3_Idx.Clear();
        FlashCard_3_Idx.Clear();
        ThreeTwoCard_3_Idx.Clear();
        FourCard_3_Idx.Clear();
        StraightFlashCard_3_Idx.Clear();
        FiveCard_3_Idx.Clear();
    }

    /// <summary>
    /// Returns row 1's cards to the hand and clears the row. Each card goes back to the slot fixed
    /// by its number: x = default_x + widthCard / 2 * (number - 1), y -170 and depth equal to the
    /// number. Card 5, for example, lands at default_x + 2 * widthCard with depth 5. The throw
    /// controls are hidden because the arrangement is no longer complete.
    /// </summary>
    public void ClosePan1()
    {
        if (GetPrefs("effectmusic") == "on")
       {
           objChatMsg.GetComponent<AudioSource>().Play();
       }

        // if user thrown the cards, then push cards to the rightleft bottom
        if (btnThrowCard.GetComponent<UIButton>().isActiveAndEnabled == true)
        {
            PushRightLeftCard();          
        }

        for (int i = 0; i < selectedCards_1.Count; i++)
        {
            float x = default_x + widthCard / 2f * (selectedCards_1[i] - 1);
            CardList[selectedCards_1[i] - 1].transform.DOLocalMoveX(x, 0.4f);
            CardList[selectedCards_1[i] - 1].transform.DOLocalMoveY(-170f, 0.4f);
            CardList[selectedCards_1[i] - 1].GetComponent<UI2DSprite>().depth = selectedCards_1[i];
        }

        btnCancel1.gameObject.SetActive(false);
        btnThrowCard.gameObject.SetActive(false);
        btnWithDrawCard.gameObject.SetActive(false);
        txtErrorSentence.gameObject.SetActive(false);

        // The data is cleared only after the loop above has read selectedCards_1; GetRestCards and
        // GetCardGroups then recompute from the smaller arrangement.
        FormatCardGroup1();
        FormatCardGroup1_Idx();

        GetRestCards();
        GetCardGroups();
    }

    /// <summary>
    /// Does for row 2 what ClosePan1 does for row 1, restoring each card's depth to its number so
    /// returned cards draw in hand order.
    /// </summary>
    public void ClosePan2()
    {
        if (GetPrefs("effectmusic") == "on")
       {
           objChatMsg.GetComponent<AudioSource>().Play();
       }

        // if user thrown the cards, then push cards to the rightleft bottom
        if (btnThrowCard.GetComponent<UIButton>().isActiveAndEnabled == true)
        {
            PushRightLeftCard();          
        }

        for (int i = 0; i < selectedCards_2.Count; i++)
        {
            float x = default_x + widthCard / 2f * (selectedCards_2[i] - 1);
            CardList[selectedCards_2[i] - 1].transform.DOLocalMoveX(x, 0.4f);
            CardList[selectedCards_2[i] - 1].transform.DOLocalMoveY(-170f, 0.4f);
            CardList[selectedCards_2[i] - 1].GetComponent<UI2DSprite>().depth = selectedCards_2[i];
        }

        btnCancel2.gameObject.SetActive(false);
        btnThrowCard.gameObject.SetActive(false);
        btnWithDrawCard.gameObject.SetActive(false);
        txtErrorSentence.gameObject.SetActive(false);

        // Cleared after the cards have moved, for the same reason as in ClosePan1.
        FormatCardGroup2();
        FormatCardGroup2_Idx();

        GetRestCards();
        GetCardGroups();
    }
}
