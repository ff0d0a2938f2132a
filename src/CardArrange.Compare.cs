/*
 * Runs the card-arranging screen's selection moves and the round's compare-cards reveal. The
 * selection handlers tween cards with DOTween and track the picked cards in selectedAllCards; the
 * spread and restore handlers share oldPosition, which must be filled before it is read back. The
 * reveal is a chain of coroutines started by name: CardCompareAnimateStart shows the start label,
 * StartCompareLabel waits, and DisplayFirstRow, DisplaySecondRow and DisplayThirdRow each reveal
 * one row per seat. All three row passes share the IdxRow field, and the third pass picks the
 * follow-up step from the room data saved in prefs.
 */
using DG.Tweening;
using poker.Core.Packet;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CardArrange : BaseGame
{
    /// <summary>
    /// 洗牌完毕后，点下面三张牌的空白处触发的事件
    /// </summary>
    public void ClosePan3()
    {
        //播放音效
        if (GetPrefs("effectmusic") == "on")
        {
            AudioSource audio = objChatMsg.GetComponent<AudioSource>();
            audio.Play();
        }
        //如果右边为插入状态，回复原样
        if (btnThrowCard.GetComponent<UIButton>().isActiveAndEnabled)
        {
            // An active throw button marks the spread layout made by PushLeftRightCard, so those
            // cards are put back at their recorded x first, before the bottom cards move.
            PushRightLeftCard();
        }
        //下面三张牌恢复原样
        for (int count = 0; count < selectedCards_3.Count; count++)
        {
            // selectedCards_3 holds 1-based positions, so cards sit half a card width apart.
            // Position 3 gives default_x + widthCard/2 * 2, and CardList is read at index 2.
            float x = default_x + widthCard/2 * (selectedCards_3[count] - 1);
            CardList[selectedCards_3[count] - 1].transform.DOLocalMoveX(x, 0.4f);
            CardList[selectedCards_3[count] - 1].transform.DOLocalMoveY(-170f, 0.4f);
            // Depth equals the 1-based position, so overlapping cards stack from left to right and
            // the right neighbour draws on top.
            CardList[selectedCards_3[count] - 1].GetComponent<UI2DSprite>().depth = selectedCards_3[count];
        }
        //取消选择按钮，完成设置按钮，错误提示文字不显示
        btnCancel3.gameObject.SetActive(false);
        btnThrowCard.gameObject.SetActive(false);
        btnWithDrawCard.gameObject.SetActive(false);
        txtErrorSentence.gameObject.SetActive(false);
        
        // The group and rest-card bookkeeping is refreshed only after the layout is restored and
        // the buttons are hidden.
        FormatCardGroup3();
        FormatCardGroup3_Idx();
        GetRestCards();
        GetCardGroups();
    }

    /// <summary>
    /// 点上面那张牌，使整张排向上移动30
    /// </summary>
    void PushUpCard(GameObject tmpObj)
    {
        if (GetPrefs("effectmusic") == "on")
        {
            AudioSource audio = objChatMsg.GetComponent<AudioSource>();
            audio.mute = false;
            audio.Play();
        }
        // A raised card rests at -140 against the resting -170, 30 units higher. Its index is
        // recorded so that PushDownCard and PushDownAllCard can remove it again.
        int index = GettingCardIndex(tmpObj);
        tmpObj.transform.DOLocalMoveY(-140f, 0.4f);
        this.selectedAllCards.Add(index);
    }

    /// <summary>
    /// 点上面那张牌，整张牌恢复原样
    /// </summary>
    void PushDownCard(GameObject tmpObj)
    {
        if (GetPrefs("effectmusic") == "on")
        {
            AudioSource audio = objChatMsg.GetComponent<AudioSource>();
            audio.mute = false;
            audio.Play();
        }
        int index = GettingCardIndex(tmpObj);
        // The index is removed before the tween starts, so the selection list is already updated
        // while the card is still moving down.
        this.selectedAllCards.Remove(index);
        tmpObj.transform.DOLocalMoveY(-170f, 0.4f);
    }

    /// <summary>
    /// 点牌插入按钮，使整个牌水平均衡排列（按得到牌的先后顺序）
    /// </summary>
    void PushLeftRightCard()
    {
        if (GetPrefs("effectmusic") == "on")
        {
            AudioSource audio = objChatMsg.GetComponent<AudioSource>();
            audio.mute = false;
            audio.Play();
        }
        // n counts only the cards that are actually placed. Entries of -1 are skipped without
        // using a slot, so the placed cards pack into consecutive slots with no gaps.
        int n = 0;
        for (int i = 0; i < CardIndexListTemp.Count; i++)
        {
            int n1 = CardIndexListTemp_Idx[i];
            if (n1 == -1)
            {
                continue;
            }
            else
            {
                // Each x is appended in visit order. PushRightLeftCard reads the values back with
                // its own counter starting at 0, so the -1 entries must be the same in both calls
                // for each card to get its own position.
                oldPosition.Add(CardList[n1].transform.localPosition.x);
                // Slots start one and a half card widths left of 459 and step by half a width.
                // With widthCard 100, the slots are 309, 359, 409 and so on.
                CardList[n1].transform.DOLocalMoveX(459 - widthCard / 2 * 3 + n * (widthCard / 2) , 0.4f);
                n += 1;
            }
        }
    }

    /// <summary>
    /// 恢复排列
    /// </summary>
    void PushRightLeftCard()
    {
        if (GetPrefs("effectmusic") == "on")
        {
            AudioSource audio = objChatMsg.GetComponent<AudioSource>();
            audio.mute = false;
            audio.Play();
        }
        int n = 0;
        for (int i = 0; i < CardIndexListTemp.Count; i++)
        {
            int n1 = CardIndexListTemp_Idx[i];
            if (n1 == -1)
            {
                continue;
            }
            else
            {
                // oldPosition[n] pairs with the nth non-skipped card, the same pairing used when
                // the positions were recorded.
                CardList[n1].transform.DOLocalMoveX(oldPosition[n], 0.4f);
                n += 1;
            }
        }
    }

    /// <summary>
    /// 点完牌三倒计时结束，所有牌下落及清空
    /// </summary>
    void PushDownAllCard()
    {
        if (GetPrefs("effectmusic") == "on")
        {
            AudioSource audio = objChatMsg.GetComponent<AudioSource>();
            audio.mute = false;
            audio.Play();
        }
        // Only entries that are not -1 are lowered and removed. The Clear that follows also drops
        // any index that does not belong to a card visited here.
        for (int i = 0; i < CardIndexListTemp.Count; i++)
        {
            int n1 = CardIndexListTemp_Idx[i];
            if (n1 == -1)
            {
                continue;
            }
            CardList[n1].transform.DOLocalMoveY(-170f, 0.4f);
            int index = GettingCardIndex(CardList[n1]);
            this.selectedAllCards.Remove(index);
        }
        // Clear empties the whole list, so nothing stays selected even if the list held an index
        // from outside this loop.
        this.selectedAllCards.Clear();
    }

    /// <summary>
    /// 比牌动画开始
    /// </summary>
    private void CardCompareAnimateStart()
    {
        // The ready and lobby buttons are hidden for the whole reveal.
        ReadyButton.SetActive(false);
        GotoDaTingButton.SetActive(false);

        // int.Parse throws if the saved PeopleCount is missing or not a number. PlayerCount limits
        // which compare panels are turned on below.
        PlayerCount = int.Parse(GetPrefs("PeopleCount"));

        List<List<int>> Rows1 = new List<List<int>>();
        List<List<int>> Rows2 = new List<List<int>>();
        List<List<int>> Rows3 = new List<List<int>>();
        Rows1.Add(selectedCardsNumber_0_1);
        Rows1.Add(selectedCardsNumber_1_1);
        Rows1.Add(selectedCardsNumber_2_1);
        Rows1.Add(selectedCardsNumber_3_1);
        Rows1.Add(selectedCardsNumber_4_1);
        Rows1.Add(selectedCardsNumber_5_1);
        Rows2.Add(selectedCardsNumber_0_2);
        Rows2.Add(selectedCardsNumber_1_2);
        Rows2.Add(selectedCardsNumber_2_2);
        Rows2.Add(selectedCardsNumber_3_2);
        Rows2.Add(selectedCardsNumber_4_2);
        Rows2.Add(selectedCardsNumber_5_2);
        Rows3.Add(selectedCardsNumber_0_3);
        Rows3.Add(selectedCardsNumber_1_3);
        Rows3.Add(selectedCardsNumber_2_3);
        Rows3.Add(selectedCardsNumber_3_3);
        Rows3.Add(selectedCardsNumber_4_3);
        Rows3.Add(selectedCardsNumber_5_3);


        Sprite[] myCards = Resources.LoadAll<Sprite>("Res/New/GamePlay/SmallCard");
       
        for (int idx = 0; idx < PlayerCount; idx += 1)
        {
            CompareCardPanelList[idx].gameObject.SetActive(true);
            // Titles 1 through 14 are hidden on each active panel, along with the special-score
            // label, so nothing is left over from an earlier round.
            for (int j = 1; j < 15; j ++)
                CompareCardPanelList[idx].transform.Find("SpecialCardTitle_" + j.ToString()).gameObject.SetActive(false);
            CompareCardPanelList[idx].transform.Find("lblSpecialScore").gameObject.SetActive(false);
        }


        // The start label's sound follows the effect-music setting by muting or unmuting its
        // AudioSource, not by skipping the label.
        if (GetPrefs("effectmusic") == "on")
        {
            AudioSource audioSource = lblStartCompareCard.gameObject.GetComponent<AudioSource>();
            audioSource.mute = false;
        }
        else
        {
            AudioSource audioSource = lblStartCompareCard.gameObject.GetComponent<AudioSource>();
            audioSource.mute = true;
        }
        lblStartCompareCard.gameObject.SetActive(true);
        //开始比牌倒计时
        PlayerCount = int.Parse(GetPrefs("PeopleCount"));      

        // The coroutine is started by name so that it can later be stopped by the same string.
        StartCoroutine("StartCompareLabel");

    }

    IEnumerator StartCompareLabel()
    {
        // The start label stays on screen for 2 seconds before the first row is revealed.
        WaitForSeconds ws = new WaitForSeconds(2.0f);
        yield return ws;
        StopCoroutine("StartCompareLabel");
        // Each step starts the next one by name, so the reveal order is fixed: first row, second
        // row, third row.
        StartCoroutine("DisplayFirstRow");
    }

    IEnumerator DisplayFirstRow()
    {

        lblStartCompareCard.gameObject.SetActive(false);
        // Rows1 holds six seats' first-row card numbers, indexed by seat. Each entry is read for
        // its first three cards.
        List<List<int>> Rows1 = new List<List<int>>();
        Rows1.Add(selectedCardsNumber_0_1);
        Rows1.Add(selectedCardsNumber_1_1);
        Rows1.Add(selectedCardsNumber_2_1);
        Rows1.Add(selectedCardsNumber_3_1);
        Rows1.Add(selectedCardsNumber_4_1);
        Rows1.Add(selectedCardsNumber_5_1);

        // The sprites from SmallCard are indexed directly by card number, so a card number selects
        // its sprite.
        Sprite[] myCards = Resources.LoadAll<Sprite>("Res/New/GamePlay/SmallCard");
        WaitForSeconds ws = new WaitForSeconds(0.9f);
        /* 第一行展示 start */
        List<int> OneRowRoundScores = new List<int>();
        List<int> sortedRoundScores = new List<int>();

        // Only seats with exactly three scores take part. Every other seat gets a -100 placeholder
        // so that list positions still equal seat numbers.
        int AllPlayerScoresCount = 0;
        for (int i = 0; i < Common.MaxGamePlayerCount; i += 1)
        {
            if (AllPlayerScores[i].Count == 3)
            {
                AllPlayerScoresCount += 1;
                OneRowRoundScores.Add(AllPlayerScores[i][0]);
                sortedRoundScores.Add(AllPlayerScores[i][0]);
            }
            else
                OneRowRoundScores.Add(-100);
        }
        // The ascending sort makes the reveal start with the lowest first-row score and end with
        // the highest.
        sortedRoundScores.Sort();
        while (true)
        {
           
            // The loop ends once every scored seat has been revealed, and IdxRow is reset so the
            // next row pass starts from 0.
            if (IdxRow == AllPlayerScoresCount)
            {
                IdxRow = 0;
                break;
            }
            //翻开牌并显示；
            int sortedIdx = OneRowRoundScores.IndexOf(sortedRoundScores[IdxRow]);
            // The revealed seat is overwritten with int.MinValue so that a tied score finds the
            // next seat instead of the same one again.
            OneRowRoundScores[sortedIdx] = int.MinValue;

            CompareCardPanelList[sortedIdx].transform.Find("1_1").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows1[sortedIdx][0]];
            CompareCardPanelList[sortedIdx].transform.Find("1_2").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows1[sortedIdx][1]];
            CompareCardPanelList[sortedIdx].transform.Find("1_3").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows1[sortedIdx][2]];

            // The row's depth is raised by 50 so the row draws above the others. The second-row
            // pass subtracts 50 again when it lifts its own row.
            CompareCardPanelList[sortedIdx].transform.Find("1_1").gameObject.GetComponent<UI2DSprite>().depth +=50;
            CompareCardPanelList[sortedIdx].transform.Find("1_2").gameObject.GetComponent<UI2DSprite>().depth +=50;
            CompareCardPanelList[sortedIdx].transform.Find("1_3").gameObject.GetComponent<UI2DSprite>().depth +=50;

            //车、同花等特殊牌型提示
            UISprite sprScoreMode = CompareCardPanelList[sortedIdx].transform.Find("ScoreMode1").gameObject.GetComponent<UISprite>();
            UISprite sprScoreMode3 = CompareCardPanelList[sortedIdx].transform.Find("ScoreMode3").gameObject.GetComponent<UISprite>();

            sprScoreMode.depth += 50;

            // The third-row badge is hidden here, and only the third-row pass shows it again.
            sprScoreMode3.gameObject.SetActive(false);
            // A failure in the badge lookup, such as a missing sprite or a mode outside the name
            // array, is caught and skips the rest of the block. SetActive(true) comes last, so a
            // failed badge stays hidden.
            try
            {
                // The badge sprite path and the sprite name both come from the same entry of
                // ScoreModesNameArray, chosen by the seat's first-row score mode cast to int.
                scoreModeSpritePath = "Res/New/GamePlay/" + Common.ScoreModesNameArray[(int)AllPlayerScoreMode[sortedIdx][0]];
                scoreModeSprite = Resources.Load<Sprite>(scoreModeSpritePath);
                nWidth = scoreModeSprite.textureRect.width;
                sprScoreMode.spriteName = Common.ScoreModesNameArray[(int)AllPlayerScoreMode[sortedIdx][0]];
                sprScoreMode.width = (int)scoreModeSprite.textureRect.width;

                if (GetPrefs("effectmusic") == "on")
                {
                    audioSource = CompareCardPanelList[sortedIdx].transform.Find("ScoreMode1").gameObject.GetComponent<AudioSource>();
                    // The clip path is built from the mode's English sound name. This block only
                    // assigns the clip and pitch to ScoreMode1's AudioSource.
                    soundPath = string.Format("Res/sound/Gril/{0}_Nv", Common.ScoreModeSound_InEnglish[(int)AllPlayerScoreMode[sortedIdx][0]]);
                    audioSource.clip = (AudioClip)Resources.Load(soundPath);
                    audioSource.pitch = 1.0f;
                }
                sprScoreMode.gameObject.SetActive(true);

            }
            catch (Exception ex)
            {
                string strError = ex.Message;
            }

            //元牌型，本循环未显示牌型
            UILabel lblTemp1 = CompareCardPanelList[sortedIdx].transform.Find("lblScoreSum_1").gameObject.GetComponent<UILabel>();
            UILabel lblTemp3 = CompareCardPanelList[sortedIdx].transform.Find("lblScoreSum_3").gameObject.GetComponent<UILabel>();


            // Only one score label shows at a time: the first-row sum appears and the third-row
            // sum is hidden.
            lblTemp3.gameObject.SetActive(false);

            try
            {
                lblTemp1.text = AllPlayerScores[sortedIdx][0].ToString();
                lblTemp1.gameObject.SetActive(true);
            }
            catch (Exception ex)
            {
                string strError = ex.Message;
            }
            // Each seat's reveal is followed by a 0.9 second pause before the next seat.
            yield return ws;

            // IdxRow is a field, not a local, and all three row coroutines share it. Each pass
            // resets it to 0 before starting the next pass.
            IdxRow += 1;
        }
        /* 第一行展示 end */

        IdxRow = 0;
       
        StopCoroutine("DisplayFirstRow");
        // The second row starts only after every scored seat's first row has been shown.
        StartCoroutine("DisplaySecondRow");
        
    }

    IEnumerator DisplaySecondRow()
    {

        List<List<int>> Rows2 = new List<List<int>>();
        Rows2.Add(selectedCardsNumber_0_2);
        Rows2.Add(selectedCardsNumber_1_2);
        Rows2.Add(selectedCardsNumber_2_2);
        Rows2.Add(selectedCardsNumber_3_2);
        Rows2.Add(selectedCardsNumber_4_2);
        Rows2.Add(selectedCardsNumber_5_2);

        Sprite[] myCards = Resources.LoadAll<Sprite>("Res/New/GamePlay/SmallCard");
        WaitForSeconds ws = new WaitForSeconds(0.9f);
        List<int> OneRowRoundScores = new List<int>();
        List<int> sortedRoundScores = new List<int>();

        /* 第二行展示 start */
        int AllPlayerScoresCount = 0;
        // The same seat filter and -100 placeholder are used, this time with each seat's
        // second-row score.
        for (int i = 0; i < Common.MaxGamePlayerCount; i += 1)
        {
            if (AllPlayerScores[i].Count == 3)
            {
                AllPlayerScoresCount += 1;
                OneRowRoundScores.Add(AllPlayerScores[i][1]);
                sortedRoundScores.Add(AllPlayerScores[i][1]);
            }
            else
                OneRowRoundScores.Add(-100);
        }
        sortedRoundScores.Sort();
        while (true)
        {
            if (IdxRow == AllPlayerScoresCount)
            {
                IdxRow = 0;
                break;
            }
            // Ties are resolved as in the first row: the first matching seat is revealed, then
            // marked with int.MinValue.
            int sortedIdx = OneRowRoundScores.IndexOf(sortedRoundScores[IdxRow]);
            OneRowRoundScores[sortedIdx] = int.MinValue;
            // The second row has five cards, read from positions 0 to 4 of the seat's second-row
            // numbers.
            CompareCardPanelList[sortedIdx].transform.Find("2_1").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows2[sortedIdx][0]];
            CompareCardPanelList[sortedIdx].transform.Find("2_2").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows2[sortedIdx][1]];
            CompareCardPanelList[sortedIdx].transform.Find("2_3").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows2[sortedIdx][2]];
            CompareCardPanelList[sortedIdx].transform.Find("2_4").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows2[sortedIdx][3]];
            CompareCardPanelList[sortedIdx].transform.Find("2_5").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows2[sortedIdx][4]];

            // The first row drops back by the 50 it gained, and the second row takes the raised
            // depth.
            CompareCardPanelList[sortedIdx].transform.Find("1_1").gameObject.GetComponent<UI2DSprite>().depth -= 50;
            CompareCardPanelList[sortedIdx].transform.Find("1_2").gameObject.GetComponent<UI2DSprite>().depth -= 50;
            CompareCardPanelList[sortedIdx].transform.Find("1_3").gameObject.GetComponent<UI2DSprite>().depth -= 50;

            CompareCardPanelList[sortedIdx].transform.Find("2_1").gameObject.GetComponent<UI2DSprite>().depth +=50;
            CompareCardPanelList[sortedIdx].transform.Find("2_2").gameObject.GetComponent<UI2DSprite>().depth +=50;
            CompareCardPanelList[sortedIdx].transform.Find("2_3").gameObject.GetComponent<UI2DSprite>().depth +=50;
            CompareCardPanelList[sortedIdx].transform.Find("2_4").gameObject.GetComponent<UI2DSprite>().depth +=50;
            CompareCardPanelList[sortedIdx].transform.Find("2_5").gameObject.GetComponent<UI2DSprite>().depth +=50;

            //车、同花等特殊牌型提示
            UISprite sprScoreMode1 = CompareCardPanelList[sortedIdx].transform.Find("ScoreMode1").gameObject.GetComponent<UISprite>();
            UISprite sprScoreMode = CompareCardPanelList[sortedIdx].transform.Find("ScoreMode2").gameObject.GetComponent<UISprite>();

            // The first-row badge is lowered and hidden while the second-row badge is raised and
            // filled in.
            sprScoreMode1.depth -= 50;
            sprScoreMode.depth += 50;

            sprScoreMode1.gameObject.SetActive(false);
            try
            {
                scoreModeSpritePath = "Res/New/GamePlay/" + Common.ScoreModesNameArray[(int)AllPlayerScoreMode[sortedIdx][1]];
                scoreModeSprite = Resources.Load<Sprite>(scoreModeSpritePath);
                nWidth = scoreModeSprite.textureRect.width;

                sprScoreMode.spriteName = Common.ScoreModesNameArray[(int)AllPlayerScoreMode[sortedIdx][1]];
                sprScoreMode.width = (int)scoreModeSprite.textureRect.width;
                //播放音效

                if (GetPrefs("effectmusic") == "on")
                {
                    audioSource = CompareCardPanelList[sortedIdx].transform.Find("ScoreMode2").gameObject.GetComponent<AudioSource>();
                    soundPath = string.Format("Res/sound/Gril/{0}_Nv", Common.ScoreModeSound_InEnglish[(int)AllPlayerScoreMode[sortedIdx][1]]);
                    audioSource.clip = (AudioClip)Resources.Load(soundPath);
                    audioSource.pitch = 1.0f;
                }
                    sprScoreMode.gameObject.SetActive(true);
            }
            catch (Exception ex)
            {
                string strError = ex.Message;
            }
          
            UILabel lblTemp1 = CompareCardPanelList[sortedIdx].transform.Find("lblScoreSum_1").gameObject.GetComponent<UILabel>();
            UILabel lblTemp2 = CompareCardPanelList[sortedIdx].transform.Find("lblScoreSum_2").gameObject.GetComponent<UILabel>();


            lblTemp1.gameObject.SetActive(false);

            // This label update has no try block. If the seat has no second score, the exception
            // ends this coroutine and the third row does not start.
            lblTemp2.text = AllPlayerScores[sortedIdx][1].ToString();
            lblTemp2.gameObject.SetActive(true);


            yield return ws;
           
            IdxRow += 1;
        }
        /* 第二行展示 end */

        IdxRow = 0;

        StopCoroutine("DisplaySecondRow");
        // The third row starts only after every scored seat's second row has been shown.
        StartCoroutine("DisplayThirdRow");

    }

    IEnumerator DisplayThirdRow()
    {

        List<List<int>> Rows3 = new List<List<int>>();
        Rows3.Add(selectedCardsNumber_0_3);
        Rows3.Add(selectedCardsNumber_1_3);
        Rows3.Add(selectedCardsNumber_2_3);
        Rows3.Add(selectedCardsNumber_3_3);
        Rows3.Add(selectedCardsNumber_4_3);
        Rows3.Add(selectedCardsNumber_5_3);

        Sprite[] myCards = Resources.LoadAll<Sprite>("Res/New/GamePlay/SmallCard");
        WaitForSeconds ws = new WaitForSeconds(0.9f);
        List<int> OneRowRoundScores = new List<int>();
        List<int> sortedRoundScores = new List<int>();



        /* 第三行展示 start */
        int AllPlayerScoresCount = 0;
        for (int i = 0; i < Common.MaxGamePlayerCount; i += 1)
        {
            if (AllPlayerScores[i].Count == 3)
            {
                AllPlayerScoresCount += 1;
                OneRowRoundScores.Add(AllPlayerScores[i][2]);
                sortedRoundScores.Add(AllPlayerScores[i][2]);
            }
            else
                OneRowRoundScores.Add(-100);
        }
        sortedRoundScores.Sort();
        while (true)
        {
            
            if (IdxRow == AllPlayerScoresCount)
            {
                IdxRow = 0;
                break;
            }
            int sortedIdx = OneRowRoundScores.IndexOf(sortedRoundScores[IdxRow]);
            OneRowRoundScores[sortedIdx] = int.MinValue;
            // The third row also has five cards, read from positions 0 to 4 of the seat's
            // third-row numbers.
            CompareCardPanelList[sortedIdx].transform.Find("3_1").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows3[sortedIdx][0]];
            CompareCardPanelList[sortedIdx].transform.Find("3_2").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows3[sortedIdx][1]];
            CompareCardPanelList[sortedIdx].transform.Find("3_3").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows3[sortedIdx][2]];
            CompareCardPanelList[sortedIdx].transform.Find("3_4").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows3[sortedIdx][3]];
            CompareCardPanelList[sortedIdx].transform.Find("3_5").gameObject.GetComponent<UI2DSprite>().sprite2D = myCards[Rows3[sortedIdx][4]];

            // The second row drops back by the 50 it gained in the previous pass.
            CompareCardPanelList[sortedIdx].transform.Find("2_1").gameObject.GetComponent<UI2DSprite>().depth -= 50;
            CompareCardPanelList[sortedIdx].transform.Find("2_2").gameObject.GetComponent<UI2DSprite>().depth -= 50;
            CompareCardPanelList[sortedIdx].transform.Find("2_3").gameObject.GetComponent<UI2DSprite>().depth -= 50;
            CompareCardPanelList[sortedIdx].transform.Find("2_4").gameObject.GetComponent<UI2DSprite>().depth -= 50;
            CompareCardPanelList[sortedIdx].transform.Find("2_5").gameObject.GetComponent<UI2DSprite>().depth -= 50;

           
            //车、同花等特殊牌型提示
            UISprite sprScoreMode2 = CompareCardPanelList[sortedIdx].transform.Find("ScoreMode2").gameObject.GetComponent<UISprite>();
            UISprite sprScoreMode = CompareCardPanelList[sortedIdx].transform.Find("ScoreMode3").gameObject.GetComponent<UISprite>();

            // The second-row badge is lowered and hidden, and the third-row badge is raised.
            sprScoreMode2.depth -= 50;
            sprScoreMode.depth += 50;

            sprScoreMode2.gameObject.SetActive(false);
            // The sound lookup runs first here, so a bad mode index stops the block before the
            // badge sprite is set.
            try
            {

                //播放音效
                if (GetPrefs("effectmusic") == "on")
                {
                    audioSource = CompareCardPanelList[sortedIdx].transform.Find("ScoreMode3").gameObject.GetComponent<AudioSource>();
                    soundPath = string.Format("Res/sound/Gril/{0}_Nv", Common.ScoreModeSound_InEnglish[(int)AllPlayerScoreMode[sortedIdx][2]]);
                    audioSource.clip = (AudioClip)Resources.Load(soundPath);
                    audioSource.pitch = 1.0f;
     
                }
                scoreModeSpritePath = "Res/New/GamePlay/" + Common.ScoreModesNameArray[(int)AllPlayerScoreMode[sortedIdx][2]];
                scoreModeSprite = Resources.Load<Sprite>(scoreModeSpritePath);
                nWidth = scoreModeSprite.textureRect.width;

                sprScoreMode.spriteName = Common.ScoreModesNameArray[(int)AllPlayerScoreMode[sortedIdx][2]];
                sprScoreMode.width = (int)scoreModeSprite.textureRect.width;

                sprScoreMode.gameObject.SetActive(true);
            }
            catch (Exception ex)
            {
                string strError = ex.Message;
            }

            UILabel lblTemp2 = CompareCardPanelList[sortedIdx].transform.Find("lblScoreSum_2").gameObject.GetComponent<UILabel>();
            UILabel lblTemp3 = CompareCardPanelList[sortedIdx].transform.Find("lblScoreSum_3").gameObject.GetComponent<UILabel>();

            // The second-row sum is hidden and the third-row sum is shown in its place.
            lblTemp2.gameObject.SetActive(false);

            lblTemp3.text = AllPlayerScores[sortedIdx][2].ToString();
            lblTemp3.gameObject.SetActive(true);
            yield return ws;

            IdxRow += 1;
        }
        /* 第三行展示 end */

        IdxRow = 0;

        StopCoroutine("DisplayThirdRow");

        // This flag is set once all three rows have been revealed.
        bRoomCloseStateAtLast = true;
        bool bSpecialComareCard = false;

        // A seat with no scores at all, within the first PlayerCount seats, marks the round as
        // special.
        for (int i = 0; i < PlayerCount; i += 1)
        {
            if (AllPlayerScores[i].Count == 0)
            {
                bSpecialComareCard = true;
            }
        }
        //检查是否还有打枪的人，如果没有，立即终止游戏
        string AllPlayersInfo = GetPrefs("RoomAllData");
        // The room state is read back from the RoomAllData pref and decoded into a RoundInfo.
        RoundInfo newRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(AllPlayersInfo);

        int tmpCounter = 0;
        // Players with a non-empty targetPlayerList are counted, and any such player sends the
        // flow to the shooting animation.
        for (int i = 0; i < newRoundInfo.playtable.playerList.Count; i += 1)
        {
            if (newRoundInfo.playtable.playerList[i].targetPlayerList.Count > 0)
                tmpCounter += 1;
        }
        // With no targets, a normal round goes straight to the result display, and a special round
        // runs the EnableTweenScale coroutine.
        if (tmpCounter == 0)
        {
            if (!bSpecialComareCard)
            {
                DisplayThisGameResult();
            }
            else
                StartCoroutine("EnableTweenScale");
        }
        else
           StartCoroutine("ShootingAnimationStart");
    }

}
