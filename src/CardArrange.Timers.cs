/*
 * Runs the timed and fallback parts of the card-arrangement screen and the room-close vote. When
 * time runs out, TimeCounter calls AutoNewThrowCard, which fills the bottom, middle and (in mode
 * 5) top layers by trying the strongest enabled hand rule first; failing that, it takes leftover
 * cards, then submits through Touch_ThrowCardButton. The special-card buttons either send the
 * fixed 3/5/5 split to the server or fall back to normal arrangement. The room-close handlers and
 * RoomCloseTimeCounter share CurAgreePlayerCount, nRemainedRoomCloseTime and the "CurGameState"
 * pref, and talk to the server with request ID 110 through SendPacket.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using LitJson;
using System;
using poker.Core.Packet;
using Poker.Core.Poker;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public partial class CardArrange : BaseGame {

    [HideInInspector]
    public static bool bClick = false;

    /// <summary>
    /// Sends the dealt order unchanged as the three layers: cardIndexList[0..2] is top, [3..7] is
    /// middle and [8..12] is bottom, so cardIndexList must hold at least 13 entries. The
    /// selectedCards lists record 1-based positions, e.g. index 3 is stored as 4.
    /// </summary>
    public void Touch_SpecialOkButton() { // 스페셜카드 보유시 "확인"버튼 누르면 반영 
        HandCardInfo potcardInfo = new HandCardInfo();
        List<LayerCard> listInLayer = new List<LayerCard>();

        LayerCard potTopLayerCard = new LayerCard();
        LayerCard potMidLayerCard = new LayerCard();
        LayerCard potBotLayerCard = new LayerCard();

        // The three selection lists are cleared first so the positions added below are the only
        // ones they hold.
        selectedCards_1.Clear();
        selectedCards_2.Clear();
        selectedCards_3.Clear();

        for (int i = 0; i < 3; i++)
        {
                    potTopLayerCard.CardList.Add(MakingCard(cardIndexList[i]));
                selectedCards_1.Add(i + 1);
        }
        listInLayer.Add(potTopLayerCard);

        for (int i = 3; i < 8; i++)
        {
                potMidLayerCard.CardList.Add(MakingCard(cardIndexList[i]));
                selectedCards_2.Add(i + 1);
        }
        listInLayer.Add(potMidLayerCard);

        for (int i = 8; i < 13; i++)
        {
                potBotLayerCard.CardList.Add(MakingCard(cardIndexList[i]));
                selectedCards_3.Add(i + 1);
        }
        listInLayer.Add(potBotLayerCard);

        // Request 102 with data "SpCard" marks this as a special-card submission carrying
        // potCardList, not an ordinary SocketPacket.
        potcardInfo.reqID = 102;
        potcardInfo.reqData = "SpCard";
        potcardInfo.potCardList = listInLayer;

        _socket.SendData(potcardInfo);

        SpecialCardAlertPanel.gameObject.SetActive(false); // 스페셜카드 알림창 닫기 
        arrangPanel.gameObject.SetActive(false);           // 카드배치창 닫기 
        Word_Ready.gameObject.SetActive(true);             // Ready...텍스트 활성 
        ReadyButton.SetActive(false);                      // 준비버튼 비활성

        // Every child from "Card1" to "Card" + maxCardCount must exist, because the result of Find
        // is dereferenced straight away.
        for (int i = 0; i < maxCardCount; i++)                 // 기존 카드 리스트 초기화(제거) 
        {
            var pathname = "Card" + (i + 1);
            var CardObj = gameObject.transform.Find(pathname).gameObject;
            DestroyObject(CardObj);
        }
    }

	/// <summary>
	/// Started for the card-placement phase; counts down a 222-second limit measured from the
	/// "StartTime" pref. Example: 10 s after the start, the label shows 212; once more than 222 s
	/// have passed, the cards are arranged automatically and the loop ends. During the first second
	/// (passed_time 0), the label is left unchanged.
	/// </summary>
	private IEnumerator TimeCounter() {        

		WaitForSeconds ws = new WaitForSeconds(0.5f);

		DateTime oDate = Convert.ToDateTime(GetPrefs("StartTime"));    // 카드배팅 시작시간

		while (true) {                                                     // 0.5초 간격으로 루프   

			DateTime curDate = DateTime.UtcNow;                            // 렉으로 인해 타이머가 뒤쳐지다보면 서버에 고지된시간에 도달하기 때문에
																		   // 클라측 정해진시간보다 뒤로 밀려주기위해 서버시간 대신 로컬시간 기준 경과시간 구함
			int passed_time = (int)(curDate - oDate).TotalSeconds;         // 0초부터의 경과시간

            if (passed_time >= 1)
            {
                if (passed_time > 222)
                {
                    AutoNewThrowCard();
                    break;
                }
                else if (passed_time <= 222)
                {
                    lblTimeCounter.text = (222 - passed_time).ToString();
                }
            }

            yield return ws;                                            // WaitForSeconds(0.5) 만큼 대기
		}
        
		StopCoroutine ("TimeCounter");                                  // while 루프를 벗어나면 코루틴 종료		
	}


    /// <summary>
    /// Forces a full arrangement when time runs out. Each pass i fills one layer, bottom
    /// (TouchPan3), then middle (TouchPan2), then top (TouchPan1). It tries rules from index 8
    /// (five of a kind) down to 0 (one pair), skipping any whose button is disabled. Once a rule is
    /// placed it moves on to the next pass.
    /// </summary>
    private void AutoNewThrowCard()
    {
        bool isAble = false;

        // Any layer panel still showing is closed first so that the panels start hidden before the
        // passes below touch them again.
        if (PanClose1.isVisible)
        {
            ClosePan1();
            PanClose1.gameObject.SetActive(false);
        }

        if (PanClose2.isVisible)
        {
            ClosePan2();
            PanClose2.gameObject.SetActive(false);
        }

        if (PanClose3.isVisible)
        {
            ClosePan3();
            PanClose3.gameObject.SetActive(false);
        }

        List<List<int>> CompoList = new List<List<int>>();
        List<List<int>> CompoIdxList = new List<List<int>>();

        int gameMode = int.Parse(GetPrefs("CardGameMode"));
        int autoThrowLoopCount = 0;

        // Mode 5 arranges all three layers automatically; any other mode arranges only bottom and
        // middle, and the remaining cards are left to Touch_ThrowCardButton.
        if (gameMode == 5)
        {
            autoThrowLoopCount = 3;
        }
        else
        {
            autoThrowLoopCount = 2;
        }

        for (int i = 0; i < autoThrowLoopCount; i++)
        {                          // 판돌기(2판or3판까지 루돌림)

            // 자동 배치 순서
            // Top -> Mid -> Bot
            // FiveCard -> StraightFlashCard -> FourCard-> ThreeTwoCard-> FlashCard -> StraightCard -> ThreeCard -> TwoTwoCard -> TwoCard

            bool TryCompo = false;

            for (int j = 8; j > -1; j--)
            {
                // Only enabled rule buttons are tried, so a rule is attempted only when the hand
                // currently offers it.
                if (GroupCardButtons[j].gameObject.GetComponent<UIButton>().isEnabled != true)
                {
                    continue;
                }

                // TryCompo records that at least one rule was available in this pass; isAble is
                // reset so a success from a weaker rule can't carry over.
                TryCompo = true;
                isAble = false;

                switch (j)                                                                            // 조합시도할 족보 종류 
                {

                    case 0:
                        CompoList = TwoCard;
                        CompoIdxList = TwoCard_Idx;
                        break;
                    case 1:
                        CompoList = TwoTwoCard;
                        CompoIdxList = TwoTwoCard_Idx;
                        break;
                    case 2:
                        CompoList = ThreeCard;
                        CompoIdxList = ThreeCard_Idx;
                        break;
                    case 3:
                        CompoList = StraightCard;
                        CompoIdxList = StraightCard_Idx;
                        break;
                    case 4:
                        CompoList = FlashCard;
                        CompoIdxList = FlashCard_Idx;
                        break;
                    case 5:
                        CompoList = ThreeTwoCard;
                        CompoIdxList = ThreeTwoCard_Idx;
                        break;
                    case 6:
                        CompoList = FourCard;
                        CompoIdxList = FourCard_Idx;
                        break;
                    case 7:
                        CompoList = StraightFlashCard;
                        CompoIdxList = StraightFlashCard_Idx;
                        break;
                    case 8:
                        CompoList = FiveCard;
                        CompoIdxList = FiveCard_Idx;
                        break;
                }

                // Once isAble is set, the remaining entries are skipped, so the first matching
                // combination wins. Entries containing -1 are passed over, since those cards have
                // already been used in an earlier layer.
                for (int k = 0; k < CompoList.Count; k++)                                            // 해당족보 모든 경우의수에 대해 조합시도
                {
                    if (isAble) continue;

                    if (CompoList[k].Contains(-1))
                    {
                        // 다른 카드섞여들었다면 다음족보 조합 찾기
                        continue;
                    }

                    // Clears every selection, then calls the rule's own button handler so that
                    // selectedAllCards holds exactly the cards that rule chose.
                    PushDownAllCard();                                                               // 모든카드 풀다운
                    CallRuleFunc(j);                                                                 // 풀다운처리후 족보함수 호출하여 시도할 족보카드 푸시업 


                    int ExistTargetCount = 0;
                    // 비교
                    for (int idx = 0; idx < selectedAllCards.Count; idx++)
                    {
                        int innerCount = 0;
                        for (int innerIdx = 0; innerIdx < CompoList[CompoList.Count - 1].Count; innerIdx++)
                        {
                            // Indices in the _Idx lists are 0-based while selectedAllCards holds
                            // 1-based numbers, hence the +1. The check is against the last
                            // combination in the list.
                            int compareValue = CompoIdxList[CompoIdxList.Count - 1][innerIdx] + 1;

                            if (selectedAllCards[idx] == compareValue)
                            {
                                innerCount++;
                            }
                        }

                        if (innerCount != 0)
                        {
                            ExistTargetCount++;
                        }
                    }

                    // Succeeds only when every selected card appears in that combination.
                    if (ExistTargetCount == selectedAllCards.Count)
                    {
                        isAble = true;
                    }
                }

                int curLayerCount = selectedAllCards.Count;                                               // 현재 나머지 카드족보에 조합된 카드수
                int maxLayerCount = 0;                                                                    // 레이어 총카드제한개수 (top:3 mid:5 bot:5)

                if (isAble)                                                                               // 강제시도한 카드족보 조합 성공한 경우 
                {
                    // Pass 0 always fills the 5-card bottom layer, pass 1 the 5-card middle layer,
                    // and pass 2 the 3-card top layer.
                    if (i == 0)
                    {
                        maxLayerCount = 5;                                                              // 주어진 판수중 첫번째 턴일경우 bot레이어           
                        TouchPan3();
                    }
                    else if (i == 1)
                    {
                        maxLayerCount = 5;                                                              // 주어진 판수중 두번째 턴일경우 mid레이어
                        TouchPan2();
                    }
                    else // i == 2                                                                      // 주어진 판수중 세번째 턴일경우 top레이어
                    {
                        maxLayerCount = 3;
                        TouchPan1();
                    }

                    // Tops up a short layer with unused cards before placing it again. Example: a
                    // pair gives curLayerCount 2 in a 5-card layer, so the first 3 entries of
                    // RestCardNumbers are pushed up.
                    if (curLayerCount < maxLayerCount)                                                // 시도한 족보중 하나라도 카드가 섞여들었다면
                    {
                        GetRestCards();                                                               // 빈카드 찾기

                        var RestCardNumbers = CardIndexListTemp_Idx.Where(x => x != -1);
                        for (int fillIdx = 0; fillIdx < maxLayerCount - curLayerCount; fillIdx++)
                        {
                            PushUpCard(CardList[RestCardNumbers.ToList()[fillIdx]]);                       // 빈카드 자리 채우기(푸시업)
                        }

                        if (i == 0)
                        {                                                                 // 주어진 판수중 첫번째 턴일경우 bot레이어
                            TouchPan3();
                        }
                        else if (i == 1)
                        {                                                         // 주어진판수중 두번째 턴일경우 mid레이어
                            TouchPan2();
                        }
                        else
                        { // i == 2                                                         주어진 판수중 세번째 턴일경우 top레이어
                            TouchPan1();
                        }
                    }
                    break;
                }
            }

            // Reached only when no rule button was enabled; the layer is then filled with the last
            // 5 (or 3 for top) unused card numbers, with no hand rule applied.
            if (TryCompo == false)
            {
                PushDownAllCard();
                GetRestCards();                                                               // 빈카드 찾기

                // 조합없이 임의 족보배치
                List<int> RestCardNumbers = CardIndexListTemp_Idx.Where(x => x != -1).ToList();
                if (i == 0 || i == 1)
                {                                                   // 임의 조합족보 배치 (bot 또는 mid레이어 마지막 5장 채우기)
                    PushUpCard(CardList[RestCardNumbers[RestCardNumbers.Count - 1]]);
                    PushUpCard(CardList[RestCardNumbers[RestCardNumbers.Count - 2]]);
                    PushUpCard(CardList[RestCardNumbers[RestCardNumbers.Count - 3]]);
                    PushUpCard(CardList[RestCardNumbers[RestCardNumbers.Count - 4]]);
                    PushUpCard(CardList[RestCardNumbers[RestCardNumbers.Count - 5]]);
                }
                else
                {                                                                                  // top 레이어 마지막 3장
                    PushUpCard(CardList[RestCardNumbers[RestCardNumbers.Count - 1]]);
                    PushUpCard(CardList[RestCardNumbers[RestCardNumbers.Count - 2]]);
                    PushUpCard(CardList[RestCardNumbers[RestCardNumbers.Count - 3]]);
                }


                if (i == 0)
                {                                                                                  // bot 레이어
                    TouchPan3();
                }
                else if (i == 1)
                {                                                                                  // mid 레이어
                    TouchPan2();
                }
                else
                {                                                                                  // top 레이어
                    TouchPan1();
                }
            }
        }


        // bAutoCard is set before Touch_ThrowCardButton is called, so that method can tell this
        // submission came from the timer and not from the player.
        bAutoCard = true;
        Touch_ThrowCardButton();
    }

    /// <summary>
    /// Maps the same 0–8 rule indices as the switch in AutoNewThrowCard to their button handlers;
    /// any other value does nothing.
    /// </summary>
    private void CallRuleFunc(int ruleIndex)
    {
        switch (ruleIndex)
        {
            case 0:
                Touch_TwoCard();
                break;
            case 1:
                Touch_TwoTwoCard();
                break;
            case 2:
                Touch_ThreeCard();
                break;
            case 3:
                Touch_StraightCard();
                break;
            case 4:
                Touch_FlashCard();
                break;
            case 5:
                Touch_ThreeTwoCard();
                break;
            case 6:
                Touch_FourCard();
                break;
            case 7:
                Touch_StraightFlashCard();
                break;
            case 8:
                Touch_FiveCard();
                break;
        }
    }

    public void Touch_SpecialCancelButton() { // 스페셜카드 보유시 "취소"버튼 누르면 일반카드생성 
        // 일반배치 카드 생성 
        SpecialCardAlertPanel.gameObject.SetActive(false);



        // The effect sound plays only when the pref is exactly "on"; "off", a missing value or
        // anything else mutes it.
        if (GetPrefs("effectmusic") == "on")
        {
            AudioSource playerlabelAudio = lblPleasePlay.gameObject.GetComponent<AudioSource>();
            playerlabelAudio.mute = false;
        }
        else
        {
            AudioSource playerlabelAudio = lblPleasePlay.gameObject.GetComponent<AudioSource>();
            playerlabelAudio.mute = true;
        }

        lblPleasePlay.gameObject.SetActive(true);
        // The coroutine is started by name, so it can only be stopped by that same string name.
        StartCoroutine("StartPleasePlayLabel");



    }

    public void Getting_Click_GamePlay_Back_Click()
    {
        // 숨겨진 카드가 배치되어 있는 상태에서 뒤로가기 눌렀을 경우 
        // 숨겨진 카드가 배치되어 있는 상태에서 LoadScene 함수를 호출할 경우 destroy됨
        // 문제있어서 씬변경 함수 불림과 동시에 현재 출렁이는 카드 전체 내림 처리

        if (arrangPanel.isActiveAndEnabled)
        {
            PushDownAllCard();
        }
    }


    // 방폭에 대한 공통처리(방에 있는 모든 유저 공통)
    public void Touch_RoomCloseAgree()
    {
        // 방폭 동의로 (이 메서드를 호출한 유저)의 동의 처리(본인화면에 텍스트 변경)
        SendPacket(110, "OK");

        // 2. UI 처리 (현재 방에 있는 유저들에게 누군가가 방폭을 동의하였음을 알림)
        SetCurrentAgreeStatus(GetPrefs("NickName"));

        // 처리 이후  방폭동의버튼 양쪽다 비활성
        var AgreeButton = RoomCloseAlertPanel.transform.Find("AgreeButton").gameObject.GetComponent<UIButton>();
        // The child name "DisagreeeButton" must match the scene object exactly, or Find returns
        // null and this line throws.
        var DisagreeButton = RoomCloseAlertPanel.transform.Find("DisagreeeButton").gameObject.GetComponent<UIButton>();

        AgreeButton.gameObject.SetActive(false);
        DisagreeButton.gameObject.SetActive(false);

        // 방폭처리 조건
        if (CurAgreePlayerCount == (PlayerCount - 1))
        {
            SetPrefs("CurGameState", "Closed");

            // 방폭안내창 닫음 
            RoomCloseAlertPanel.gameObject.SetActive(false);
            // 방폭 타이머 코루틴 중지
            StopCoroutine("RoomCloseTimeCounter");

            // 현재상황 판결과화면이 보이는 상태라면 지금판 진행방을 건너뜀
            if (ThisGameResultObject.GetComponent<UIPanel>().isActiveAndEnabled)
            {
                RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = false;   // 방폭버튼 비활성(모든턴 종료상황이니 닫힘)
                ThisGameEndButton.SetActive(false);                                      // 지금판종료버튼 비활성
                GameAllResultButton.SetActive(true);                                     // 전체판 결과보기 버튼 활성
            }
            else
            {
                // The flag is set before Touch_ThisGameEnd runs, so that method sees that the room
                // is closing.
                bRoomCloseStateAtLast = true;
                Touch_ThisGameEnd();                                                     // 지금판 진행방에 있다면 지금판 종료 눌림으로 처리
            }
        }
    }

    /// <summary>
    /// Sends the refusal, stops the countdown, and resets both the pref and the field to 0 so that
    /// a later vote starts from zero.
    /// </summary>
    public void Touch_RoomCloseDisagree()
    {
        SendPacket(110, "CANCEL");               // 방에 유저들에게 방폭 반대 전송(방폭실패 사유)
        StopCoroutine("RoomCloseTimeCounter");   // 방폭 타이머 코루틴 중지
        RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = true;
        RoomCloseAlertPanel.gameObject.SetActive(false);
        CloseFailedPanelObj.SetActive(true);     // 방폭실패 안내창  활성
        SetPrefs("CurAgreePlayerCount", "0");
        CurAgreePlayerCount = 0;
    }

    public void CloseFailedDlg()
    {
        if (CloseFailedPanelObj != null)
        {
            CloseFailedPanelObj.SetActive(false);
        }
    }

    /// <summary>
    /// Ticks once every 1.1 s, counting down nRemainedRoomCloseTime on the label. Example: starting
    /// at 30, the label reads 0 after 30 ticks and the room closes on the next check, about 33 s in
    /// total. It closes only when the counter is exactly 0.
    /// </summary>
    private IEnumerator RoomCloseTimeCounter()
    {

		while (true)
		{

			if (nRemainedRoomCloseTime == 0)                  // 시간끝나면 완료 체크(유저 인원수에 관계없이 시간지나면 방폭함)
			{

				// 동의완료를 서버에 알려준다.
				SendPacket(110, "OK");

				// 방폭안내창 닫음 
				RoomCloseAlertPanel.gameObject.SetActive(false);
				RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = false;

				// 타이머 끝나고 판결과창/판결과 버튼 2가지 처리
				if (ThisGameResultObject.GetComponent<UIPanel>().isActiveAndEnabled)        // = 현재 판결과 창을 열어놓고 다음판으로 이동안눌러서 타이머돌기전이라는 뜻
				{
                    SetPrefs("CurGameState", "Closed");

					ThisGameEndButton.SetActive(false);            // 지금판 종료도 비활성버튼으로
					GameAllResultButton.SetActive(true);           // 모든판 종료 활성버튼으로
				}
				else
				{
					Display_PlayersInfo_AllRoundResult();          // 아니라면 판결과 띄움

					ResultPanel.gameObject.SetActive(true);
				}
				break;
			}

			nRemainedRoomCloseTime--;                         // 카운트다운
			RoomCloseTimeLabel.text = nRemainedRoomCloseTime.ToString ();

			yield return new WaitForSeconds (1.1f);			          // 1.1초마다 진행	

		}

		StopCoroutine ("RoomCloseTimeCounter");
	}

	/// <summary>
	/// Requires the "ManCount" and "PeopleCount" prefs to be equal, the local ready sprite to be
	/// active, and every other player's "ReadyFinished" sprite to be active. Panel 0 is skipped
	/// because this player's state comes from MyReadyLabel. Example: with 4 people, panels 1–3 must
	/// all be ready.
	/// </summary>
	private bool CheckAllPlayersReady() {

		int nCount = int.Parse (GetPrefs ("ManCount"));
		int PeopleCount = int.Parse (GetPrefs ("PeopleCount"));

		if (nCount != PeopleCount)
			return false;

		int readycount = 0;
		for (int i = 1; i < nCount; i++) {

			UISprite sptReadyFinish = playerPanels [i].transform.Find ("ReadyFinished").gameObject.GetComponent<UISprite>();

			if (sptReadyFinish.isActiveAndEnabled)
				readycount++;
		}

		if (MyReadyLabel.transform.GetComponent<UISprite> ().isActiveAndEnabled && readycount == (nCount - 1))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Builds a plain SocketPacket from an ID and a string; this file uses it for the request-110
	/// room-close messages.
	/// </summary>
	private void SendPacket(int reqID, string reqData)	{
        SocketPacket packet = new SocketPacket();
        packet.reqID = reqID;
        packet.reqData = reqData;
        _socket.SendData (packet);
	}
}
