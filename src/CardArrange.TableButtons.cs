/*
 * Drives the card table's buttons and result screens for this game scene, reading and writing
 * shared state through GetPrefs/SetPrefs keys such as PeopleCount, NickName, RoomNumber and
 * CurGameState. Throwing cards turns the three arranged rows of card numbers into Card objects,
 * packs them into a HandCardInfo and sends it over BaseGame._socket. At the end of a hand, the
 * result panels are filled from the card-number lists and from the JSON room data.
 * Touch_ThisGameEnd then either shows the final scores, if the room is closing, or resets the
 * table and marks the player ready again. Room close, sharing a screenshot and chat setup are
 * separate button handlers.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Poker.Core.Poker;
using poker.Core.Packet;

public partial class CardArrange : BaseGame
{
    /// <summary>
    /// Turns on both creator markers only at createrIdx and turns them off at every other index up
    /// to maxPlayers. Both sprite lists therefore need at least maxPlayers entries. An index
    /// outside that range hides every marker.
    /// </summary>
    void DisplayCreater(int createrIdx)
    {
        for(int i = 0; i < maxPlayers; i ++)
        {
            if(i == createrIdx)
            {
                CreaterRoundSpriteList[i].gameObject.SetActive(true);
                CreaterAllSpriteList[i].gameObject.SetActive(true);
            }
            else
            {
                CreaterRoundSpriteList[i].gameObject.SetActive(false);
                CreaterAllSpriteList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills each player's Result_Card_Panel with small card sprites for rows 1, 2 and 3. The
    /// switch puts the lists with suffix 0 at position myIdxInPlayerList, and the other lists fill
    /// the remaining positions in ascending order. For example, with myIdxInPlayerList = 3 the
    /// order is 1,2,3,0,4,5. For any index outside 0..5 the lists stay empty, so the lookups below
    /// throw once PlayerCount is above zero.
    /// </summary>
    void DisplaySmallCards()
    {
        // int.Parse throws if the PeopleCount pref is missing or not numeric. PlayerCount must not
        // exceed six, because each panel list holds six entries.
        PlayerCount = int.Parse(GetPrefs("PeopleCount"));
        List<List<int>> allPanel_1List = new List<List<int>>();
        List<List<int>> allPanel_2List = new List<List<int>>();
        List<List<int>> allPanel_3List = new List<List<int>>();

        switch(myIdxInPlayerList)
        {
            case 0:
            {
                allPanel_1List.Add(selectedCardsNumber_0_1);
                allPanel_1List.Add(selectedCardsNumber_1_1);
                allPanel_1List.Add(selectedCardsNumber_2_1);
                allPanel_1List.Add(selectedCardsNumber_3_1);
                allPanel_1List.Add(selectedCardsNumber_4_1);
                allPanel_1List.Add(selectedCardsNumber_5_1);

                allPanel_2List.Add(selectedCardsNumber_0_2);
                allPanel_2List.Add(selectedCardsNumber_1_2);
                allPanel_2List.Add(selectedCardsNumber_2_2);
                allPanel_2List.Add(selectedCardsNumber_3_2);
                allPanel_2List.Add(selectedCardsNumber_4_2);
                allPanel_2List.Add(selectedCardsNumber_5_2);

                allPanel_3List.Add(selectedCardsNumber_0_3);
                allPanel_3List.Add(selectedCardsNumber_1_3);
                allPanel_3List.Add(selectedCardsNumber_2_3);
                allPanel_3List.Add(selectedCardsNumber_3_3);
                allPanel_3List.Add(selectedCardsNumber_4_3);
                allPanel_3List.Add(selectedCardsNumber_5_3);
            }
            break;
            case 1:
            {
                allPanel_1List.Add(selectedCardsNumber_1_1);
                allPanel_1List.Add(selectedCardsNumber_0_1);
                allPanel_1List.Add(selectedCardsNumber_2_1);
                allPanel_1List.Add(selectedCardsNumber_3_1);
                allPanel_1List.Add(selectedCardsNumber_4_1);
                allPanel_1List.Add(selectedCardsNumber_5_1);

                allPanel_2List.Add(selectedCardsNumber_1_2);
                allPanel_2List.Add(selectedCardsNumber_0_2);
                allPanel_2List.Add(selectedCardsNumber_2_2);
                allPanel_2List.Add(selectedCardsNumber_3_2);
                allPanel_2List.Add(selectedCardsNumber_4_2);
                allPanel_2List.Add(selectedCardsNumber_5_2);

                allPanel_3List.Add(selectedCardsNumber_1_3);
                allPanel_3List.Add(selectedCardsNumber_0_3);
                allPanel_3List.Add(selectedCardsNumber_2_3);
                allPanel_3List.Add(selectedCardsNumber_3_3);
                allPanel_3List.Add(selectedCardsNumber_4_3);
                allPanel_3List.Add(selectedCardsNumber_5_3);
            }
            break;
            case 2:
            {
                allPanel_1List.Add(selectedCardsNumber_1_1);
                allPanel_1List.Add(selectedCardsNumber_2_1);
                allPanel_1List.Add(selectedCardsNumber_0_1);
                allPanel_1List.Add(selectedCardsNumber_3_1);
                allPanel_1List.Add(selectedCardsNumber_4_1);
                allPanel_1List.Add(selectedCardsNumber_5_1);

                allPanel_2List.Add(selectedCardsNumber_1_2);
                allPanel_2List.Add(selectedCardsNumber_2_2);
                allPanel_2List.Add(selectedCardsNumber_0_2);
                allPanel_2List.Add(selectedCardsNumber_3_2);
                allPanel_2List.Add(selectedCardsNumber_4_2);
                allPanel_2List.Add(selectedCardsNumber_5_2);

                allPanel_3List.Add(selectedCardsNumber_1_3);
                allPanel_3List.Add(selectedCardsNumber_2_3);
                allPanel_3List.Add(selectedCardsNumber_0_3);
                allPanel_3List.Add(selectedCardsNumber_3_3);
                allPanel_3List.Add(selectedCardsNumber_4_3);
                allPanel_3List.Add(selectedCardsNumber_5_3);
            }
            break;
            case 3:
            {
                allPanel_1List.Add(selectedCardsNumber_1_1);
                allPanel_1List.Add(selectedCardsNumber_2_1);
                allPanel_1List.Add(selectedCardsNumber_3_1);
                allPanel_1List.Add(selectedCardsNumber_0_1);
                allPanel_1List.Add(selectedCardsNumber_4_1);
                allPanel_1List.Add(selectedCardsNumber_5_1);

                allPanel_2List.Add(selectedCardsNumber_1_2);
                allPanel_2List.Add(selectedCardsNumber_2_2);
                allPanel_2List.Add(selectedCardsNumber_3_2);
                allPanel_2List.Add(selectedCardsNumber_0_2);
                allPanel_2List.Add(selectedCardsNumber_4_2);
                allPanel_2List.Add(selectedCardsNumber_5_2);

                allPanel_3List.Add(selectedCardsNumber_1_3);
                allPanel_3List.Add(selectedCardsNumber_2_3);
                allPanel_3List.Add(selectedCardsNumber_3_3);
                allPanel_3List.Add(selectedCardsNumber_0_3);
                allPanel_3List.Add(selectedCardsNumber_4_3);
                allPanel_3List.Add(selectedCardsNumber_5_3);
            }
            break;
            case 4:
            {
                allPanel_1List.Add(selectedCardsNumber_1_1);
                allPanel_1List.Add(selectedCardsNumber_2_1);
                allPanel_1List.Add(selectedCardsNumber_3_1);
                allPanel_1List.Add(selectedCardsNumber_4_1);
                allPanel_1List.Add(selectedCardsNumber_0_1);
                allPanel_1List.Add(selectedCardsNumber_5_1);

                allPanel_2List.Add(selectedCardsNumber_1_2);
                allPanel_2List.Add(selectedCardsNumber_2_2);
                allPanel_2List.Add(selectedCardsNumber_3_2);
                allPanel_2List.Add(selectedCardsNumber_4_2);
                allPanel_2List.Add(selectedCardsNumber_0_2);
                allPanel_2List.Add(selectedCardsNumber_5_2);

                allPanel_3List.Add(selectedCardsNumber_1_3);
                allPanel_3List.Add(selectedCardsNumber_2_3);
                allPanel_3List.Add(selectedCardsNumber_3_3);
                allPanel_3List.Add(selectedCardsNumber_4_3);
                allPanel_3List.Add(selectedCardsNumber_0_3);
                allPanel_3List.Add(selectedCardsNumber_5_3);
            }
            break;
            case 5:
            {
                allPanel_1List.Add(selectedCardsNumber_1_1);
                allPanel_1List.Add(selectedCardsNumber_2_1);
                allPanel_1List.Add(selectedCardsNumber_3_1);
                allPanel_1List.Add(selectedCardsNumber_4_1);
                allPanel_1List.Add(selectedCardsNumber_5_1);
                allPanel_1List.Add(selectedCardsNumber_0_1);

                allPanel_2List.Add(selectedCardsNumber_1_2);
                allPanel_2List.Add(selectedCardsNumber_2_2);
                allPanel_2List.Add(selectedCardsNumber_3_2);
                allPanel_2List.Add(selectedCardsNumber_4_2);
                allPanel_2List.Add(selectedCardsNumber_5_2);
                allPanel_2List.Add(selectedCardsNumber_0_2);

                allPanel_3List.Add(selectedCardsNumber_1_3);
                allPanel_3List.Add(selectedCardsNumber_2_3);
                allPanel_3List.Add(selectedCardsNumber_3_3);
                allPanel_3List.Add(selectedCardsNumber_4_3);
                allPanel_3List.Add(selectedCardsNumber_5_3);
                allPanel_3List.Add(selectedCardsNumber_0_3);
            }
            break;
        }

        // Each stored card number is used directly as an index into this sprite array. Every
        // number must therefore be below the number of sprites loaded from this folder.
        Sprite[] SmallCardImages = Resources.LoadAll<Sprite>("Res/New/GamePlay/SoSmallCard");
        string panelBaseString;
        string spriteBaseString;

        for(int playerIdx = 0; playerIdx < PlayerCount; playerIdx ++)
        {
            // Panel names are one-based: player index 0 maps to Player1_Score_Panel.
            panelBaseString = string.Format("Player{0}_Score_Panel", playerIdx + 1);
            UIPanel resultCardPanel =
                ThisGameResultObject.transform.Find(panelBaseString).transform.Find("Result_Card_Panel").gameObject.GetComponent<UIPanel>();

            // Row 1 has three slots, named 1_1 to 1_3, and rows 2 and 3 have five each. Slot n
            // takes entry n-1 of that player's list for the row.
            for (int number = 1; number < 4; number++)
            {
                spriteBaseString = "1_" + number;

                resultCardPanel.transform.
                Find(spriteBaseString).gameObject.GetComponent<UI2DSprite>().sprite2D =
                SmallCardImages[allPanel_1List[playerIdx][number-1]];
            }

            for (int number = 1; number < 6; number++)
            {
                spriteBaseString = "2_" + number;

                resultCardPanel.transform.
                Find(spriteBaseString).gameObject.GetComponent<UI2DSprite>().sprite2D =
                SmallCardImages[allPanel_2List[playerIdx][number-1]];
            }


            for (int number = 1; number < 6; number++)
            {
                spriteBaseString = "3_" + number;

                resultCardPanel.transform.
                Find(spriteBaseString).gameObject.GetComponent<UI2DSprite>().sprite2D =
                SmallCardImages[allPanel_3List[playerIdx][number-1]];
            }
        }
    }

    /// <summary>
    /// Withdrawing pushes the arranged cards back into the hand and then closes all three row
    /// panels.
    /// </summary>
    public void Touch_WithDrawButton()
    {
        PushRightLeftCard();
        ClosePan1();
        ClosePan2();
        ClosePan3();
    }

    /// <summary>
    /// Splits a 0-based card number into suit (number / 13) and rank (number % 13). For example, 27
    /// gives 27/13 = 2, which is a spade, and 27%13 = 1, which is CN_2. Numbers of 52 and above, or
    /// negative numbers, match no case for suit, and negatives match none for rank either. Those
    /// fields keep whatever new Card() set.
    /// </summary>
    Card MakingCard(int tmpCardNumber)
    {
        Card newCard = new Card();

        switch (tmpCardNumber / 13)
        {
            case 0:
                newCard.Suit = CardSuit.CST_CLUB;
                break;
            case 1:
                newCard.Suit = CardSuit.CST_HEART;
                break;
            case 2:
                newCard.Suit = CardSuit.CST_SPADE;
                break;
            case 3:
                newCard.Suit = CardSuit.CST_DIAMOND;
                break;
        }

        switch (tmpCardNumber % 13)
        {
            case 0:
                newCard.Number = CardNumber.CN_ACE;
                break;
            case 1:
                newCard.Number = CardNumber.CN_2;
                break;
            case 2:
                newCard.Number = CardNumber.CN_3;
                break;
            case 3:
                newCard.Number = CardNumber.CN_4;
                break;
            case 4:
                newCard.Number = CardNumber.CN_5;
                break;
            case 5:
                newCard.Number = CardNumber.CN_6;
                break;
            case 6:
                newCard.Number = CardNumber.CN_7;
                break;
            case 7:
                newCard.Number = CardNumber.CN_8;
                break;
            case 8:
                newCard.Number = CardNumber.CN_9;
                break;
            case 9:
                newCard.Number = CardNumber.CN_10;
                break;
            case 10:
                newCard.Number = CardNumber.CN_J;
                break;
            case 11:
                newCard.Number = CardNumber.CN_Q;
                break;
            case 12:
                newCard.Number = CardNumber.CN_K;
                break;
        }

        return newCard;
    }

    /// <summary>
    /// Submits the arranged hand: three rows of 3, 5 and 5 cards, sent as request 102 for the
    /// current room. The UI is switched to "complete" and the countdown and card objects are
    /// removed before the packet goes out.
    /// </summary>
    public void Touch_ThrowCardButton()
    {
        // The CardThrowState pref is marked End first, so other code reading it sees the throw as
        // done even while the rest of this method runs.
        SetPrefs("CardThrowState", "End");

        arrangPanel.gameObject.SetActive(false);

        HandCardInfo handCardInfo = new HandCardInfo();

        List<LayerCard> potCardList = new List<LayerCard>();
        LayerCard layerCard1 = new LayerCard();
        LayerCard layerCard2 = new LayerCard();
        LayerCard layerCard3 = new LayerCard();

        // The row lists must hold at least 3, 5 and 5 entries. Only those leading entries are
        // sent, in list order.
        for(int i = 0; i < 3 ; i ++)
        {
            layerCard1.CardList.Add(MakingCard(selectedCardsNumber_1[i]));
        }
        potCardList.Add(layerCard1);

        for(int i = 0; i < 5 ; i ++)
        {
            layerCard2.CardList.Add(MakingCard(selectedCardsNumber_2[i]));
        }
        potCardList.Add(layerCard2);

        for(int i = 0; i < 5 ; i ++)
        {
            layerCard3.CardList.Add(MakingCard(selectedCardsNumber_3[i]));
        }
        potCardList.Add(layerCard3);

        // reqData carries the room number as a string, taken straight from prefs.
        handCardInfo.reqID = 102;
        handCardInfo.reqData = GetPrefs("RoomNumber");
        handCardInfo.potCardList = potCardList;
        // Only in auto mode is reqUser set to AutoCard; otherwise it keeps the default
        // HandCardInfo gives it.
        if(bAutoCard)
        {
            handCardInfo.reqUser = "AutoCard";
        }
            
        // Panel 0 is the local player's seat: its "arranging" sprite is hidden and its "complete"
        // sprite is shown.
        UISprite arrangingMentSprite = playerPanels[0].transform.
            Find("CardArrange").gameObject.GetComponent<UISprite>();
        arrangingMentSprite.gameObject.SetActive(false);

        arrangingMentSprite = playerPanels[0].transform.
            Find("CardArrangeComplete").gameObject.GetComponent<UISprite>();
        arrangingMentSprite.gameObject.SetActive(true);

        // The string overload stops only a coroutine that was started with
        // StartCoroutine("TimeCounter").
        StopCoroutine("TimeCounter");

        // Destroys children named Card1 to CardN, where N is maxCardCount. A missing child makes
        // Find return null, and .gameObject then throws before the packet is sent.
        for(int i = 0; i < maxCardCount; i ++)
        {
            string targetString = "Card" + (i + 1).ToString();
            GameObject cardObj = gameObject.transform.Find(targetString).gameObject;
            DestroyObject(cardObj);
        }
        BaseGame._socket.SendData(handCardInfo);
    }

    /// <summary>
    /// Shows the final all-round scoreboard. It decodes RoomAllData into a RoundInfo, builds a
    /// score list with the local player first, and writes name, ID and total into the six score
    /// slots. Slots past PlayerCount are hidden.
    /// </summary>
    void Display_PlayersInfo_AllRoundResult()
    {
        PlayerCount = int.Parse(GetPrefs("PeopleCount"));
        string roomAllData = GetPrefs("RoomAllData");
        RoundInfo roundinfoForPlayerName = JsonUnity.JsonUnityDecode<RoundInfo>(roomAllData);

        int resultPanelIdx = 0;

        ThisGameResultObject.gameObject.SetActive(true);
        AllScoresForFinalResultPanel = new List<int>();
        AllScoresForFinalResultPanel.Clear();

        // Two passes give AllScoresForFinalResultPanel its order: index 0 is the player whose
        // nickName equals the local NickName, then everyone else in table order. If no nickname
        // matches, index 0 is simply the first other player.
        for(int playerIdxInPlayertable = 0; playerIdxInPlayertable < PlayerCount; playerIdxInPlayertable ++)
        {
            if(roundinfoForPlayerName.playtable.playerList[playerIdxInPlayertable].nickName == GetPrefs("NickName"))
            {
                AllScoresForFinalResultPanel.Add(roundinfoForPlayerName.playtable.playerList[playerIdxInPlayertable].playerScore);
            }
        }
        for(int playerIdxInPlayertable = 0; playerIdxInPlayertable < PlayerCount; playerIdxInPlayertable ++)
        {
            if(roundinfoForPlayerName.playtable.playerList[playerIdxInPlayertable].nickName != GetPrefs("NickName"))
            {
                AllScoresForFinalResultPanel.Add(roundinfoForPlayerName.playtable.playerList[playerIdxInPlayertable].playerScore);
            }
        }

        //처음 플레이어가 자기자신이므로
        //player0의 일때가 두가지 전부 달라야한다..
        //player1 ~ player5도 조건을 분리하여 다르게 넣는다.
        int ThisPanelIdx = 0;
        // The local player's row goes to slot 0. Every other row goes to the next slot from 1 up,
        // because ThisPanelIdx is incremented before use. This matches the order of the score
        // list. PlayerNameList and playtable.playerList are read with the same index, so they must
        // share order. Example with three players and the local player at index 1: index 0 goes to
        // slot 1, index 1 to slot 0, and index 2 to slot 2.
        for (resultPanelIdx = 0; resultPanelIdx < PlayerCount; resultPanelIdx ++)
        {
            if(PlayerNameList[resultPanelIdx] == GetPrefs("NickName"))
            {
                UILabel resultLabelName = PlayerAllScoreObjList[0].transform.Find("Label_Name").gameObject.GetComponent<UILabel>();
                UILabel resultLabelId =  PlayerAllScoreObjList[0].transform.Find("Label_AccountID").gameObject.GetComponent<UILabel>();
                UILabel AllScoreMoneyLabel = PlayerAllScoreObjList[0].transform.Find("Label_AllScore").gameObject.GetComponent<UILabel>();

                resultLabelName.text = PlayerNameList[resultPanelIdx];
                resultLabelId.text = "ID : " + roundinfoForPlayerName.playtable.playerList[resultPanelIdx].playerId.ToString();
                AllScoreMoneyLabel.text = AllScoresForFinalResultPanel[0].ToString();
                // Table index 0 gets the creator marker. It lands on slot 0 if that player is
                // local, otherwise on slot 1, since the first non-local row always takes slot 1.
                if(resultPanelIdx == 0)
                    DisplayCreater(0);
            }
            else
            {
                ThisPanelIdx ++;

                UILabel resultLabelName =  PlayerAllScoreObjList[ThisPanelIdx].transform.Find("Label_Name").gameObject.GetComponent<UILabel>();
                UILabel resultLabelId =  PlayerAllScoreObjList[ThisPanelIdx].transform.Find("Label_AccountID").gameObject.GetComponent<UILabel>();
                UILabel AllScoreMoneyLabel = PlayerAllScoreObjList[ThisPanelIdx].transform.Find("Label_AllScore").gameObject.GetComponent<UILabel>();

                resultLabelName.text = PlayerNameList[resultPanelIdx];
                resultLabelId.text = "ID : " + roundinfoForPlayerName.playtable.playerList[resultPanelIdx].playerId.ToString();
                AllScoreMoneyLabel.text = AllScoresForFinalResultPanel[ThisPanelIdx].ToString();
                if(resultPanelIdx == 0)
                    DisplayCreater(1);
            }
        }

        // After the loop resultPanelIdx equals PlayerCount, so slots from PlayerCount up to 5 are
        // hidden. PlayerAllScoreObjList must hold six entries.
        for (int i = resultPanelIdx; i < 6; i++)
        {
            PlayerAllScoreObjList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the hand's result view. It clears shooting targets and destroys the gun animation and
    /// bullet holes. Then it branches on CurGameState: Closed leads to the final scoreboard,
    /// anything else resets for the next hand and readies up again.
    /// </summary>
    public void Touch_ThisGameEnd()
    {
        bAnimationEnded = true;
        PlayersToShoot = new List<int>();
        PlayersToBeBeaton = new List<int>();

        DestroyObject(GunShootingAniObj);
        for(int i = 0; i < BulletsHoleObjs.Count; i ++)
        {
            DestroyObject(BulletsHoleObjs[i]);
        }
        if(curShootingAniPanel != null)
            curShootingAniPanel.gameObject.SetActive(false);

        // A Closed room is flipped back to Opened. The all-round result is shown only when
        // bRoomCloseStateAtLast is set.
        if(GetPrefs("CurGameState") == "Closed")
        {
            SetPrefs("CurGameState", "Opened");

            if(bRoomCloseStateAtLast)
            {
                Display_PlayersInfo_AllRoundResult();
                ResultPanel.gameObject.SetActive(true);
            }
        }
        else
        {
            // The ready button and label are shown again. The back button is hidden once
            // CheckAllPlayersReady reports true.
            ReadyButton.SetActive(true);
            MyReadyLabel.SetActive(true);

            if(CheckAllPlayersReady())
            {
                BackToDaTing.gameObject.SetActive(false);
            }

            ThisGameResultObject.gameObject.SetActive(false);
                
            //카드 샘플 플레이어 창 관리
            Sprite[] cardImages = Resources.LoadAll<Sprite>("Res/New/GamePlay/SmallCard");

            if(CompareCardPanelList != null)
            {
                // CompareCardPanelList must hold at least Common.MaxGamePlayerCount panels. Each
                // one is reset and then hidden.
                for(int panelIdx = 0; panelIdx < Common.MaxGamePlayerCount; panelIdx ++)
                {
                    CompareCardPanelList[panelIdx].transform.Find("1_1").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("1_2").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("1_3").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("2_1").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("2_2").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("2_3").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("2_4").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("2_5").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("3_1").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("3_2").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("3_3").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("3_4").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];
                    CompareCardPanelList[panelIdx].transform.Find("3_5").gameObject.GetComponent<UI2DSprite>().sprite2D = cardImages[54];

                    CompareCardPanelList[panelIdx].gameObject.SetActive(false);
                }
            }

            // The flag is set before Init runs, and TouchReadyButton is called only after Init has
            // reset the table.
            m_bTouchedThisGameEnd = true;
            Init();
            TouchReadyButton();
        }
    }

    /// <summary>
    /// Sends request 111 with "OK" and then loads the Main scene. No later code in this method runs
    /// after the scene load.
    /// </summary>
    public void TouchBackToMainInResult()
    {
        SendPacket(111, "OK");
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Captures the screen to capture.png through ScreenRec and shares the resulting file path.
    /// This does the same work as Touch_ThisGameFenxi.
    /// </summary>
    public void TouchGameEndResultFenXi()
	{
		ScreenRec screenRec = GetComponent<ScreenRec>();
        screenRec.CaptureScreen("capture.png");	
        
        StartCoroutine(ShareScreen(screenRec.fileFullName));
	}

    public void Touch_ThisGameFenxi()
    {
        ScreenRec screenRec = GetComponent<ScreenRec>();
        screenRec.CaptureScreen("capture.png");
        StartCoroutine(ShareScreen(screenRec.fileFullName));
    }

    /// <summary>
    /// Waits one second after the capture call before building the share content. It then shares
    /// the image to WeChat with share type 2 via the ShareSDK instance on BaseGame.
    /// </summary>
    IEnumerator ShareScreen(string fileName)
    {
        yield return new WaitForSeconds(1.0f);    
        cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
        content.SetImagePath(fileName);
        content.SetUrl("http://www.cardgame.example");
        content.SetShareType(2);
        BaseGame.ssdk.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChat, content);

        StopCoroutine(ShareScreen(fileName));
    }

    /// <summary>
    /// Starts the room-close flow. It stores the UTC start time, starts a 90-second countdown,
    /// disables the close button and collapses the menu. Before any play has happened, it sends 109
    /// BeforeGamePlay, credits back diamonds and leaves for Main. After play, it sends 109
    /// AfterGamePlay and waits for votes.
    /// </summary>
    public void Touch_RoomClose()
    {
        DateTime time = DateTime.UtcNow;
        // DateTime.ToString uses the current culture's format. Any code that parses
        // RoomCloseStartTime must use the same culture.
        SetPrefs("RoomCloseStartTime", time.ToString());
        nRemainedRoomCloseTime = 90;
        StartCoroutine("RoomCloseTimeCounter");
        RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = false;
        MenuDlgObject.SetActive(false);
        MenuShowSprite.enabled = true;
        MenuHideSprite.enabled = false;

        if(!bRoomCloseStateAtLast)
        {
            SendPacket(109, "BeforeGamePlay");

            // The credited diamonds are whatever CalcDiamondForCreate returns for the stored game
            // mode, round count and player count. They are added to the UserItem pref. Each of
            // these prefs must parse as an int.
            int manCount = int.Parse(GetPrefs("ManCount"));
            int RoundCount = int.Parse(GetPrefs("RoundCount"));
            int CardGameMode = int.Parse(GetPrefs("CardGameMode"));

            int CurDiamond = int.Parse(GetPrefs("UserItem"));
            CurDiamond = CurDiamond + CalcDiamondForCreate(CardGameMode, RoundCount, manCount);
            SetPrefs("UserItem", CurDiamond.ToString());

            SceneManager.LoadScene("Main");
        }
        else
        {
            SendPacket(109, "AfterGamePlay");

            // The local player's vote starts at the default state. Their own agree and disagree
            // buttons are hidden, since they started the close.
            SetAgreeDefaultStatus(GetPrefs("NickName"));

            UIButton agreeButton = RoomCloseAlertPanel.transform.Find("AgreeButton").gameObject.GetComponent<UIButton>();
            UIButton disagreeButton = RoomCloseAlertPanel.transform.Find("DisagreeeButton").gameObject.GetComponent<UIButton>();

            agreeButton.gameObject.SetActive(false);
            disagreeButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Begins a hand. It sorts the dealt card indices, copies them into the temp lists, groups
    /// them, and resets every seat's sprites to "arranging". It also disables leaving and room
    /// close, then runs the deal animation.
    /// </summary>
    void StartGame()
    {
        BackToDaTing.gameObject.SetActive(false);
        
        CardList.Clear();

        m_bStartFlag = true;
        // SortCard is expected to fill sortedCardIndexList, which then replaces cardIndexList.
        // CardIndexListTemp gets a fresh copy, while positions 0..Count-1 are appended to
        // CardIndexListTemp_Idx.
        SortCard(cardIndexList);
        cardIndexList = sortedCardIndexList;
        CardIndexListTemp = new List<int>();

        for(int i = 0; i < cardIndexList.Count; i ++)
        {
            CardIndexListTemp.Add(cardIndexList[i]);
            CardIndexListTemp_Idx.Add(i);
        }

        GetCardGroups();

        BackToDaTing.gameObject.SetActive(false);
        RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = false;

        UISprite arrangingMentSprite;
        UISprite completeSpirte;
        UILabel nameLabel;
        // The first loop hides both status sprites on every seat. The second turns on "arranging"
        // for each seat, so every player starts the hand marked as arranging.
        for(int panelIdx = 0; panelIdx < int.Parse(GetPrefs("PeopleCount")) ; panelIdx ++)
        {
            arrangingMentSprite = playerPanels[panelIdx].transform.
                Find("CardArrange").gameObject.GetComponent<UISprite>();
            completeSpirte = playerPanels[panelIdx].transform.
                Find("CardArrangeComplete").gameObject.GetComponent<UISprite>();

            arrangingMentSprite.gameObject.SetActive(false);
            completeSpirte.gameObject.SetActive(false);
        }

        for (int panelIdx = 0; panelIdx < int.Parse(GetPrefs("PeopleCount")) ; panelIdx ++)
        {
            arrangingMentSprite = playerPanels[panelIdx].transform.
                Find("CardArrange").gameObject.GetComponent<UISprite>();
            completeSpirte = playerPanels[panelIdx].transform.
                Find("CardArrangeComplete").gameObject.GetComponent<UISprite>();
            nameLabel = playerPanels[panelIdx].transform.
                Find("UserName").gameObject.GetComponent<UILabel>();

            arrangingMentSprite.gameObject.SetActive(true);
            completeSpirte.gameObject.SetActive(false);
        }

        // Started by name, so it can later be stopped with StopCoroutine("InitCardWithAnimation").
        StartCoroutine("InitCardWithAnimation");
    }

    /// <summary>
    /// Sends request 100 with the room number. The ready button is activated before HideReadyButton
    /// runs, so HideReadyButton always acts on an active object.
    /// </summary>
    void SendReadyState()
    {
        SendPacket(100, GetPrefs("RoomNumber"));
        ReadyButton.SetActive(true);
        HideReadyButton();
    }

    /// <summary>
    /// Packs a Card into suit * 13 + number - 1 using the enums' underlying values. A number of 0
    /// is treated as 1, so both map to offset 0. For example, suit value 2 with number value 5
    /// gives 2*13+5-1 = 30.
    /// </summary>
    private int PassCard(Card card)
    {
        int suit = (int)card.Suit;
        int number = (int)card.Number;
        if(number == 0)	number = 1;
        
        return suit * 13 + number - 1;
    }

    /// <summary>
    /// Sets the chat widgets' NGUI depths so they stack panel 20, area 22, emoticons 23, and the
    /// two scroll views 31 and 32. Higher depth draws on top. It then opens text chat through
    /// ChattingDlg.
    /// </summary>
    public void Touch_Chatting()
    {
        ChattingPanel.depth = 20;
        ChatArea.depth = 22;
        Scrollview.depth = 31;
        Emotic.depth = 23;
        EmoticScroll.depth = 32;
        
        ChattingPanel.gameObject.GetComponent<ChattingDlg>().Touch_TextChatting();
    }
}
