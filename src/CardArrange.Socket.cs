/*
 * Applies room snapshots and socket packets from the server to the card-arranging table's UI.
 * SetSocketStat decodes the stored room snapshot, finds the local player by nickname and records
 * the name list and round number. When a restore is pending, it also rebuilds the buttons, cards
 * and markers that match the local player's round state. OnReceiveSocket decodes each incoming
 * message and switches on its reqID to deal cards, show results, run the room-close vote, relay
 * chat or mark players. State is shared through the prefs keys read with GetPrefs and SetPrefs
 * ("RoomAllData", "PeopleCount", "CurAgreePlayerCount", "CurGameState") and through fields such as
 * PlayerNameList and myIdxInPlayerList. Player panels are matched to players by the text of their
 * "UserName" label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Poker.Core.Poker;
using poker.Core.Packet;
using RequireRoom = Poker.Core.Common.RequireRoom;

public partial class CardArrange : BaseGame {
       /// <summary>
       /// Registers this object as the socket's game manager and runs Init before reading anything.
       /// Everything up to the "RestoredStatus" check runs on every call. The rest runs only for a
       /// restore and rebuilds the table from the local player's RoundState. It must run before
       /// GameStartOnRestore and SetAgreeDefaultStatus, which rely on myIdxInPlayerList and
       /// PlayerNameList set here.
       /// </summary>
       public void SetSocketStat () {
        BaseGame._socket.gameManager = this;
        Init ();

        string strRoomlAllInfo = string.Empty;
        RoundInfo roundInfo = null;
        int myPlayerRoundState = 0;

        // The snapshot must already be stored under "RoomAllData", as packet 107 does. The decoded
        // result is used with no null check.
        strRoomlAllInfo = this.GetPrefs ("RoomAllData");
        roundInfo = JsonUnity.JsonUnityDecode<RoundInfo> (strRoomlAllInfo);

        // The loop does not break, so if two entries carry the local nickname, the last one wins.
        // If none matches, myPlayerRoundState stays 0, which no case of the switch below handles,
        // and myIdxInPlayerList keeps whatever value it had before.
        for (int i = 0; i < roundInfo.playtable.playerList.Count; i++) {
            if (roundInfo.playtable.playerList [i].nickName == GetPrefs ("NickName")) {     // Find My Index in PlayerList Array
                myPlayerRoundState = roundInfo.playtable.playerList [i].RoundState;
                myIdxInPlayerList = i;
            }
        }

        // The list is rebuilt in snapshot order from the first PlayerCount entries. PlayerCount
        // must not exceed playerList.Count, or the indexer throws. SetAgreeDefaultStatus later
        // walks this list by the same index.
        PlayerNameList = new List<string> ();
        PlayerNameList.Clear ();

        for (int i = 0; i < PlayerCount; i++) {
            PlayerNameList.Add (roundInfo.playtable.playerList [i].nickName);
        }

        // The round number is stored in prefs as well as shown, so other code can read it; packet
        // 101 overwrites both for each new round.
        string roundIndex = roundInfo.playtable.roundIndex.ToString ();

        SetPrefs ("CurRoundNumber", roundIndex);
        lblCurRoundNumber.text = roundIndex;

        // Only the exact text "False" stops here. Any other value, including an unset one, falls
        // through into the restore steps.
        if (GetPrefs ("RestoredStatus") == "False") {       // End of Common Part, Start of Restored Part
            return;
        }

        SetPrefs ("CardThrowState", "Restored");

        // Each RoundState value sets up the buttons and markers for that stage. States 1 and 2
        // differ only in whether the ready button or the WeChat button is shown. States 3 to 6
        // also restore cards, markers or results, and state 7 marks the game as closed. Any other
        // value changes nothing.
        switch (myPlayerRoundState) {
            case 1:
                bRoomCloseStateAtLast = false;
                ReadyButton.SetActive (false);
                WeChatButton.SetActive (true);
                GotoDaTingButton.SetActive (true);
                break;
            case 2:
                bRoomCloseStateAtLast = false;
                ReadyButton.SetActive (true);
                WeChatButton.SetActive (false);
                GotoDaTingButton.SetActive (true);
                break;
            case 3:
                ReadyButton.SetActive (true);

                // The lobby button is hidden and the close flag set only after the first round.
                // With roundIndex 1 the lobby button stays visible.
                if (roundInfo.playtable.roundIndex > 1) {    //Existance of CloseRoom Button
                    bRoomCloseStateAtLast = true;
                    GotoDaTingButton.SetActive (false);
                } else {
                    bRoomCloseStateAtLast = false;
                    GotoDaTingButton.SetActive (true);
                }

                // Cards are restored only when the local player's entry has a non-empty
                // fullCardList. GameStartOnRestore then reads the entry at myIdxInPlayerList, not
                // at i.
                for (int i = 0; i < roundInfo.playtable.playerList.Count; i++) {
                    if (roundInfo.playtable.playerList [i].nickName == GetPrefs ("NickName") &&
                        roundInfo.playtable.playerList [i].fullCardList.Count > 0) {
                        GameStartOnRestore (roundInfo);
                    }
                }

                // The close button is enabled here. DisplayRoomCloseAlert runs later and disables
                // it again when a close request is pending, so this order leaves the button off
                // during a vote.
                RoomCloseButton.gameObject.GetComponent<UIButton> ().isEnabled = true;

                TouchReadyButton ();

                DisplayRoomCloseAlert (roundInfo);

                break;
            // The close flag set to true here does not survive, because GameStartOnRestore sets
            // bRoomCloseStateAtLast back to false as its first step.
            case 4:
                bRoomCloseStateAtLast = true;
                ReadyButton.SetActive (false);
                GotoDaTingButton.SetActive (false);
                GameStartOnRestore (roundInfo);

                break;
            case 5:
                bRoomCloseStateAtLast = true;
                GotoDaTingButton.SetActive (false);

                arrangPanel.gameObject.SetActive (false);

                ReadyButton.SetActive (false);

                // Looks for another seated player (isRoom) who is still in state 4 or 5. A null
                // result means nobody else is arranging, so ready marks are shown. Otherwise each
                // player's arrange progress is shown.
                ActivePlayer cardArrangningOtherPlayer = roundInfo.playtable.playerList.Find (x =>
                    x.isRoom && ((x.RoundState == 4) || (x.RoundState == 5)) &&
                    (x.nickName != GetPrefs ("NickName")));

                if (cardArrangningOtherPlayer == null) {
                    ReadyButton.SetActive (true);
                    WeChatButton.SetActive (false);

                    for (int i = 0; i < roundInfo.playtable.playerList.Count; i++) {
                        string strUserName = roundInfo.playtable.playerList [i].nickName;
                        bool bIsReady = false;

                        if (roundInfo.playtable.playerList [i].isGameReady) {
                            bIsReady = true;
                        }

                        // j starts at 1, so panel 0 is never matched for ready marks. The
                        // arrange-progress loop further down starts at 0.
                        for (int j = 1; j < Common.MaxGamePlayerCount; j++) {
                            UILabel lblUserNameOther = playerPanels [j].transform.Find ("UserName").gameObject.GetComponent<UILabel> ();

                            if (lblUserNameOther.text == strUserName) {
                                UISprite sptReadyFinish = playerPanels [j].transform.Find ("ReadyFinished").gameObject.GetComponent<UISprite> ();

                                if (bIsReady) {
                                    sptReadyFinish.gameObject.SetActive (true);
                                } else {
                                    sptReadyFinish.gameObject.SetActive (false);
                                }

                                // CheckAllPlayersReady runs once for each name matched. As soon as
                                // it returns true, BackToDaTing is hidden, and nothing here shows
                                // it again.
                                if (CheckAllPlayersReady ()) {
                                    BackToDaTing.gameObject.SetActive (false);
                                }
                            }
                        }
                    }
                } else {
                    for (int i = 0; i < roundInfo.playtable.playerList.Count; i++) {
                        string strUserName = roundInfo.playtable.playerList [i].nickName;
                        bool bIsCardDone = false;

                        // A player counts as finished only when layerCardList holds exactly 3
                        // entries. Any other count, 0 included, shows the in-progress
                        // "CardArrange" sprite instead.
                        if (roundInfo.playtable.playerList [i].layerCardList.Count == 3) {
                            bIsCardDone = true;
                        }

                        for (int j = 0; j < Common.MaxGamePlayerCount; j++) {
                            UILabel lblUserNameOther = playerPanels [j].transform.Find ("UserName").gameObject.GetComponent<UILabel> ();

                            if (lblUserNameOther.text == strUserName) {
                                UISprite sptCardArrangeComplete = playerPanels [j].transform.Find ("CardArrangeComplete").gameObject.GetComponent<UISprite> ();
                                UISprite sptCardArrange = playerPanels [j].transform.Find ("CardArrange").gameObject.GetComponent<UISprite> ();

                                if (bIsCardDone) {
                                    sptCardArrange.gameObject.SetActive (false);
                                    sptCardArrangeComplete.gameObject.SetActive (true);
                                } else {
                                    sptCardArrange.gameObject.SetActive (true);
                                    sptCardArrangeComplete.gameObject.SetActive (false);
                                }
                            }
                        }
                    }
                }

                break;
            // Same as state 5, except that when others are still arranging, this state fetches and
            // shows the round result instead of the arrange progress.
            case 6:
                bRoomCloseStateAtLast = true;
                GotoDaTingButton.SetActive (false);

                Word_Ready.gameObject.SetActive (false);
                ReadyButton.SetActive (false);

                ActivePlayer arrangingOtherPlayer = roundInfo.playtable.playerList.Find (x =>
                    x.isRoom && ((x.RoundState == 4) || (x.RoundState == 5)) &&
                    (x.nickName != GetPrefs ("NickName")));

                if (arrangingOtherPlayer == null) {
                    ReadyButton.SetActive (true);
                    WeChatButton.SetActive (false);

                    for (int i = 0; i < roundInfo.playtable.playerList.Count; i++) {
                        string strUserName = roundInfo.playtable.playerList [i].nickName;
                        bool bIsReady = false;

                        if (roundInfo.playtable.playerList [i].isGameReady) {
                            bIsReady = true;
                        }

                        for (int j = 1; j < Common.MaxGamePlayerCount; j++) {
                            UILabel lblUserNameOther = playerPanels [j].transform.Find ("UserName").gameObject.GetComponent<UILabel> ();

                            if (lblUserNameOther.text == strUserName) {
                                UISprite sptReadyFinish = playerPanels [j].transform.Find ("ReadyFinished").gameObject.GetComponent<UISprite> ();

                                if (bIsReady) {
                                    sptReadyFinish.gameObject.SetActive (true);
                                } else {
                                    sptReadyFinish.gameObject.SetActive (false);
                                }

                                if (CheckAllPlayersReady ()) {
                                    BackToDaTing.gameObject.SetActive (false);
                                }
                            }
                        }
                    }
                } else {
                    // The result is fetched before the arrange sprites are cleared on the first
                    // PlayerCount panels and the result view is shown.
                    GettingRoundResult ();

                    for (int i = 0; i < PlayerCount; i++) {
                        UISprite sptCardArrange = playerPanels [i].transform.Find ("CardArrange").gameObject.GetComponent<UISprite> ();
                        sptCardArrange.gameObject.SetActive (false);

                        UISprite sptCardArrangeComplete = playerPanels [i].transform.Find ("CardArrangeComplete").gameObject.GetComponent<UISprite> ();
                        sptCardArrangeComplete.gameObject.SetActive (false);
                    }

                    DisplayThisGameResult ();
                }

                // As in state 3, the close button is enabled first so that DisplayRoomCloseAlert
                // can turn it off again if a vote is in progress.
                RoomCloseButton.gameObject.GetComponent<UIButton> ().isEnabled = true;
                DisplayRoomCloseAlert (roundInfo);
                break;
            // The close flag is left as it was. Only the buttons and the "Closed" game state are
            // set, the same as packet 104 does.
            case 7:
                GotoDaTingButton.SetActive (false);
                SetPrefs ("CurGameState", "Closed");
                GameAllResultButton.SetActive (true);
                ThisGameEndButton.SetActive (false);
                break;
        }


    }

    /// <summary>
    /// Rebuilds the room-close vote panel from a snapshot, so that a client restoring mid-vote sees
    /// the requester, every other player's answer and the remaining count. It returns at once if no
    /// player's reqRoom is REQUEST. If several are, Find takes the first.
    /// </summary>
    private void DisplayRoomCloseAlert (RoundInfo newRoundInfo) {
        ActivePlayer requestSentPlayer = newRoundInfo.playtable.playerList.Find (x => (x.reqRoom == RequireRoom.REQUEST));

        if (requestSentPlayer == null)
            return;

        ActivePlayer curLoginedPlayer = newRoundInfo.playtable.playerList.Find (x => x.nickName == GetPrefs ("NickName"));

        // The count restarts from 90 minus the local player's removeReqTime. For example, 30 gives
        // 60. Packet 109 starts a fresh vote at the same 90. The local player must be in the list,
        // because curLoginedPlayer is used with no null check.
        nRemainedRoomCloseTime = (90 - curLoginedPlayer.removeReqTime);

        // The coroutine is started by its string name so that
        // StopCoroutine("RoomCloseTimeCounter") on a cancel or a completed vote can stop it.
        StartCoroutine ("RoomCloseTimeCounter");

        RoomCloseButton.gameObject.GetComponent<UIButton> ().isEnabled = false;

        RoomCloseAlertPanel.gameObject.SetActive (true);
        RequestSentUserLabel.text = requestSentPlayer.nickName;

        // The requester gets no OK or Cancel buttons. Another player keeps them unless the AGREE
        // case below hides them again.
        if (requestSentPlayer.nickName == GetPrefs ("NickName")) {
            RoomCloseOKButton.SetActive (false);
            RoomCloseCancelButton.SetActive (false);
        } else {
            RoomCloseOKButton.SetActive (true);
            RoomCloseCancelButton.SetActive (true);
        }

        // All six rows are hidden first, so AgreePanelInfos needs at least 6 entries. The loop
        // then shows one row for each non-requester.
        for (int i = 0; i < 6; i++) {
            AgreePanelInfos [i].SetActive (false);
        }

        // k is the row index, separate from i because the requester is skipped. For example, with
        // players A, B and C and B requesting, A fills row 0 and C fills row 1.
        int k = 0;

        // The snapshot holds every agree so far, so the count is taken from it alone.
        SetPrefs ("CurAgreePlayerCount", "0");

        for (int i = 0; i < newRoundInfo.playtable.playerList.Count; i++) {
            string thisPlayerName = newRoundInfo.playtable.playerList [i].nickName;

            if (thisPlayerName == requestSentPlayer.nickName)
                continue;

            AgreePanelInfos [k].SetActive (true);

            UILabel lblCurUserName = AgreePanelInfos [k].transform.Find ("CurUserName").gameObject.GetComponent<UILabel> ();
            UILabel lblCurUserState = AgreePanelInfos [k].transform.Find ("CurUserState").gameObject.GetComponent<UILabel> ();

            // k moves on before the switch, so a row is shown even for DISAGREE or unknown values,
            // with whatever labels it held before.
            k++;

            switch (newRoundInfo.playtable.playerList [i].reqRoom) {
                case RequireRoom.NOT_REQUEST:
                    lblCurUserName.text = thisPlayerName;
                    lblCurUserState.text = "未确定...";
                    break;
                case RequireRoom.AGREE:
                    lblCurUserName.text = thisPlayerName;
                    lblCurUserState.text = "同意";

                    // The agree count is read from prefs and written back on each AGREE. It
                    // counts up from the "0" set before the loop, and packet 110 "CANCEL" resets
                    // it to "0".
                    CurAgreePlayerCount = int.Parse (GetPrefs ("CurAgreePlayerCount"));
                    CurAgreePlayerCount++;
                    SetPrefs ("CurAgreePlayerCount", CurAgreePlayerCount.ToString ());

                    // Someone who has already agreed cannot answer twice from the restored panel.
                    if (thisPlayerName == GetPrefs ("NickName")) {
                        RoomCloseOKButton.SetActive (false);
                        RoomCloseCancelButton.SetActive (false);
                    }
                    break;
                // DISAGREE and unknown values write neither the name nor the state into the row
                // that was just shown.
                case RequireRoom.DISAGREE:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Deals the local player's cards from a snapshot, using the same steps as packet 101. It
    /// clears the ready marks, maps each card through PassCard into cardIndexList, runs StartGame,
    /// and then sets every player's arrange marker. It reads the player at myIdxInPlayerList, so
    /// SetSocketStat must have set that index for the same snapshot.
    /// </summary>
    private void GameStartOnRestore (RoundInfo newRoundInfo) {
        bRoomCloseStateAtLast = false;
        WeChatButton.SetActive (false);
        ReadyButton.SetActive (false);
        MyReadyLabel.SetActive (false);

        // PlayerCount is read again from the "PeopleCount" pref, and panels 0 to PlayerCount-1
        // must exist.
        PlayerCount = int.Parse (GetPrefs ("PeopleCount"));

        for (int i = 0; i < PlayerCount; i++) {
            UISprite sptReadyFinish = playerPanels [i].transform.Find ("ReadyFinished").gameObject.GetComponent<UISprite> ();
            sptReadyFinish.gameObject.SetActive (false);
        }

        cardIndexList = new List<int> ();

        List<Card> l_cardList = newRoundInfo.playtable.playerList [myIdxInPlayerList].fullCardList;
        int specialScoreMode = (int)newRoundInfo.playtable.playerList [myIdxInPlayerList].specialScoreMode;

        // A mode of 0 is stored as "None". Any other value has 19 subtracted, so 21 is stored as
        // "2". Packet 101 applies the same rule to its text reqData.
        if (specialScoreMode != 0) {
            int specialScoreIndex = specialScoreMode - 19;
            SetPrefs ("SpecialCardIndex", specialScoreIndex.ToString ());
        } else {
            SetPrefs ("SpecialCardIndex", "None");
        }

        // cardIndexList is rebuilt from scratch and filled in fullCardList order before StartGame
        // is called.
        for (int i = 0; i < l_cardList.Count; i++) {
            int indexInPoker = PassCard (l_cardList [i]);
            cardIndexList.Add (indexInPoker);
        }

        StartGame ();


        // Runs after StartGame. The arrange markers use the same exactly-3-layers rule as the
        // restore and 107 paths.
        for (int i = 0; i < newRoundInfo.playtable.playerList.Count; i++) {
            string strUserName = newRoundInfo.playtable.playerList [i].nickName;
            bool bIsCardDone = false;


            if (newRoundInfo.playtable.playerList [i].layerCardList.Count == 3) {
                bIsCardDone = true;
            }

            for (int j = 0; j < Common.MaxGamePlayerCount; j++) {
                UILabel lblUserNameOther = playerPanels [j].transform.Find ("UserName").gameObject.GetComponent<UILabel> ();

                if (lblUserNameOther.text == strUserName) {
                    UISprite sptCardArrangeComplete = playerPanels [j].transform.Find ("CardArrangeComplete").gameObject.GetComponent<UISprite> ();
                    UISprite sptCardArrange = playerPanels [j].transform.Find ("CardArrange").gameObject.GetComponent<UISprite> ();

                    if (bIsCardDone) {
                        sptCardArrange.gameObject.SetActive (false);
                        sptCardArrangeComplete.gameObject.SetActive (true);
                    } else {
                        sptCardArrange.gameObject.SetActive (true);
                        sptCardArrangeComplete.gameObject.SetActive (false);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Runs base.OnReceiveSocket first, then reads PlayerCount from prefs and decodes ReceiveMsg
    /// once as a SocketPacket to get reqID. Some cases decode the same text again as a richer type
    /// (RoundInfo or MyCardInfo). reqIDs without a case are ignored.
    /// </summary>
    public override void OnReceiveSocket () {
        base.OnReceiveSocket ();

        PlayerCount = int.Parse (GetPrefs ("PeopleCount"));

        SocketPacket packet = new SocketPacket ();
        packet = JsonUnity.JsonUnityDecode<SocketPacket> (ReceiveMsg);

        switch (packet.reqID) {
            // Handles a full room snapshot. It is stored under "RoomAllData" before
            // DisplayAllPlayersInfo runs and before it is decoded, so both read the new data and
            // not the previous round's.
            case 107:
                SetPrefs ("RoomAllData", ReceiveMsg);

                objGamePlayBackground = GamePlayBackgroundPanel.GetComponent<GamePlayBackground> ();
                objGamePlayBackground.DisplayAllPlayersInfo ();

                string strRoomlAllInfo = GetPrefs ("RoomAllData");
                RoundInfo roundInfo = new RoundInfo ();
                roundInfo = JsonUnity.JsonUnityDecode<RoundInfo> (strRoomlAllInfo);

                SetPrefs ("CardGameMode", ((int)roundInfo.playtable.gameMode).ToString ());

                // The round state of the first player in the list stands for the whole table in
                // the checks below.
                int currentGameState = roundInfo.playtable.playerList [0].RoundState;

                // In state 2, a ready mark is lit for each ready player. As in the restore path,
                // panel 0 is skipped.
                if (currentGameState == 2) {
                    for (int i = 0; i < roundInfo.playtable.playerList.Count; i++) {
                        if (roundInfo.playtable.playerList [i].isGameReady) {
                            string readyedName = roundInfo.playtable.playerList [i].nickName;

                            for (int j = 1; j < Common.MaxGamePlayerCount; j++) {
                                UILabel lblUserNameOther = playerPanels [j].transform.Find ("UserName").gameObject.GetComponent<UILabel> ();

                                if (lblUserNameOther.text == readyedName) {
                                    UISprite sptReadyFinish = playerPanels [j].transform.Find ("ReadyFinished").gameObject.GetComponent<UISprite> ();
                                    sptReadyFinish.gameObject.SetActive (true);
                                }

                                // This check sits inside the panel loop, so it repeats for each
                                // panel and each ready player. Only its first true result has an
                                // effect.
                                if (CheckAllPlayersReady ()) {
                                    BackToDaTing.gameObject.SetActive (false);
                                }
                            }
                        }
                    }
                }

                // States 4 and 5 use the same arrange markers as the restore path.
                if (currentGameState == 4 ||
                    currentGameState == 5) {
                    for (int i = 0; i < roundInfo.playtable.playerList.Count; i++) {
                        string strUserName = roundInfo.playtable.playerList [i].nickName;
                        bool bIsCardDone = false;

                        if (roundInfo.playtable.playerList [i].layerCardList.Count == 3) {
                            bIsCardDone = true;
                        }

                        for (int j = 0; j < Common.MaxGamePlayerCount; j++) {
                            UILabel lblUserNameOther = playerPanels [j].transform.Find ("UserName").gameObject.GetComponent<UILabel> ();

                            if (lblUserNameOther.text == strUserName) {
                                UISprite sptCardArrangeComplete = playerPanels [j].transform.Find ("CardArrangeComplete").gameObject.GetComponent<UISprite> ();
                                UISprite sptCardArrange = playerPanels [j].transform.Find ("CardArrange").gameObject.GetComponent<UISprite> ();

                                if (bIsCardDone) {
                                    sptCardArrange.gameObject.SetActive (false);
                                    sptCardArrangeComplete.gameObject.SetActive (true);
                                } else {
                                    sptCardArrange.gameObject.SetActive (true);
                                    sptCardArrangeComplete.gameObject.SetActive (false);
                                }
                            }
                        }
                    }
                }

                // Runs after the local UI has taken in the snapshot.
                SendEnterRoom ();

                break;
            // Handles a new deal. Setting "RestoredStatus" to "False" makes the next SetSocketStat
            // call stop after its common steps, and "CardThrowState" changes from "Restored" to
            // "Progressing".
            case 101:
                SetPrefs ("RestoredStatus", "False");
                SetPrefs ("CardThrowState", "Progressing");

                RoomCloseButton.gameObject.GetComponent<UIButton> ().isEnabled = false;

                bRoomCloseStateAtLast = false;
                ReadyButton.SetActive (false);
                GotoDaTingButton.SetActive (false);
                MyReadyLabel.SetActive (false);

                PlayerCount = int.Parse (GetPrefs ("PeopleCount"));

                for (int i = 0; i < PlayerCount; i++) {
                    UISprite sptReadyFinish = playerPanels [i].transform.Find ("ReadyFinished").gameObject.GetComponent<UISprite> ();
                    sptReadyFinish.gameObject.SetActive (false);
                }

                cardIndexList = new List<int> ();

                MyCardInfo myCardInfo = JsonUnity.JsonUnityDecode<MyCardInfo> (ReceiveMsg);

                // In this packet, reqUser carries the round number and reqData carries the special
                // score mode as text. int.Parse below throws on non-numeric text.
                string curRoundNumber = myCardInfo.reqUser;

                SetPrefs ("CurRoundNumber", curRoundNumber);
                lblCurRoundNumber.text = curRoundNumber;

                List<Card> l_cardList = myCardInfo.cardList;
                string reqData = myCardInfo.reqData;

                if (reqData != "0") {
                    int specialScoreIndex = int.Parse (reqData) - 19;
                    SetPrefs ("SpecialCardIndex", specialScoreIndex.ToString ());
                } else {
                    SetPrefs ("SpecialCardIndex", "None");
                }

                for (int i = 0; i < l_cardList.Count; i++) {
                    int indexInPoker = PassCard (l_cardList [i]);
                    cardIndexList.Add (indexInPoker);
                }

                StartGame ();

                break;
            // Handles the round result. The snapshot is stored before GettingRoundResult runs, and
            // the arrange sprites are cleared before the comparison animation starts.
            case 103:

                Word_Ready.gameObject.SetActive (false);
                GotoDaTingButton.SetActive (false);
                ReadyButton.SetActive (false);

                SetPrefs ("RoomAllData", ReceiveMsg);

                GettingRoundResult ();

                for (int i = 0; i < PlayerCount; i++) {
                    UISprite sptCardArrange = playerPanels [i].transform.Find ("CardArrange").gameObject.GetComponent<UISprite> ();
                    sptCardArrange.gameObject.SetActive (false);

                    UISprite sptCardArrangeComplete = playerPanels [i].transform.Find ("CardArrangeComplete").gameObject.GetComponent<UISprite> ();
                    sptCardArrangeComplete.gameObject.SetActive (false);
                }

                CardCompareAnimateStart ();

                break;
            case 109: //Request
                // The request time is stored in prefs as UTC text. The menu is collapsed whatever
                // reqData holds.
                DateTime curTime = DateTime.UtcNow;
                SetPrefs ("RoomCloseStartTime", curTime.ToString ());


                MenuDlgObject.SetActive (false);
                MenuShowSprite.enabled = true;
                MenuHideSprite.enabled = false;

                // "BeforeGamePlay" leaves for the "Main" scene at once. "AfterGamePlay" opens a
                // vote that counts from 90 for the requester in reqUser. Any other reqData only
                // stores the time and collapses the menu.
                if (packet.reqData == "BeforeGamePlay") {
                    SceneManager.LoadScene ("Main");
                } else if (packet.reqData == "AfterGamePlay") {
                    RoomCloseButton.gameObject.GetComponent<UIButton> ().isEnabled = false;
                    nRemainedRoomCloseTime = 90;
                    SetAgreeDefaultStatus (packet.reqUser);
                    StartCoroutine ("RoomCloseTimeCounter");
                }

                break;
            case 110: //Response
                // "OK" counts one more agree. "CANCEL" stops the counter, reopens the game, hides
                // the alert, shows the failed panel and resets the agree count in both prefs and
                // the field. Any other value is ignored.
                if (packet.reqData == "OK") {
                    SetCurrentAgreeStatus (packet.reqUser);
                } else if (packet.reqData == "CANCEL") {
                    StopCoroutine ("RoomCloseTimeCounter");

                    SetPrefs ("CurGameState", "Opened");

                    RoomCloseAlertPanel.gameObject.SetActive (false);
                    RoomCloseButton.gameObject.GetComponent<UIButton> ().isEnabled = true;
                    CloseFailedPanelObj.SetActive (true);

                    SetPrefs ("CurAgreePlayerCount", "0");
                    CurAgreePlayerCount = 0;
                }
                break;
            // Handles a player leaving. reqUser is matched on playerPanels and on playerInfoPanels
            // at the same index.
            case 111:
                for (int i = 0; i < PlayerCount; i++) {
                    UILabel lblUserNameOther = playerPanels [i].transform.Find ("UserName").gameObject.GetComponent<UILabel> ();

                    if (lblUserNameOther.text == packet.reqUser) {
                        // "ForceOut" keeps the panel and shows its BlackIcon. Any other value
                        // resets the name to "New Label" and hides the panel, so later name
                        // matches no longer reach it.
                        if (packet.reqData == "ForceOut") {
                            UISprite sptPlayerBlack = playerPanels [i].transform.Find ("BlackIcon").gameObject.GetComponent<UISprite> ();
                            sptPlayerBlack.gameObject.SetActive (true);
                        } else {
                            lblUserNameOther.text = "New Label";
                            playerPanels [i].SetActive (false);
                        }
                    }

                    UILabel lblUserNameInfo = playerInfoPanels [i].transform.Find ("UserName").gameObject.GetComponent<UILabel> ();

                    if (lblUserNameInfo.text == packet.reqUser) {
                        if (packet.reqData == "ForceOut") {
                            UISprite sptPlayerBlack = playerInfoPanels [i].transform.Find ("BlackIcon").gameObject.GetComponent<UISprite> ();
                            sptPlayerBlack.gameObject.SetActive (true);
                        } else {
                            lblUserNameInfo.text = "New Label";
                            playerInfoPanels [i].SetActive (false);
                        }
                    }
                }
                break;

            case 104:
                SetPrefs ("CurGameState", "Closed");
                GameAllResultButton.SetActive (true);
                ThisGameEndButton.SetActive (false);
                break;
            // Handles one player's ready mark. Panel 0 is skipped, as in the other ready loops,
            // and BackToDaTing is hidden once everyone is ready.
            case 100:
                for (int i = 1; i < Common.MaxGamePlayerCount; i++) {
                    UILabel lblUserNameOther = playerPanels [i].transform.Find ("UserName").gameObject.GetComponent<UILabel> ();

                    if (lblUserNameOther.text == packet.reqUser) {
                        UISprite sptReadyFinish = playerPanels [i].transform.Find ("ReadyFinished").gameObject.GetComponent<UISprite> ();
                        sptReadyFinish.gameObject.SetActive (true);
                    }
                }

                if (CheckAllPlayersReady ()) {
                    BackToDaTing.gameObject.SetActive (false);
                }

                break;
            // Handles chat. The shared fields playerMessageLabel and playerEmoticSprite are
            // reassigned on every loop pass. MessageSetState and EmoticSetState therefore act on
            // the matching panel only because they are called inside the match.
            case 115:
                string strRoomAllData = GetPrefs ("RoomAllData");
                poker.Core.Packet.RoundInfo serverInfo = poker.Core.Packet.JsonUnity.JsonUnityDecode<poker.Core.Packet.RoundInfo> (strRoomAllData);
                for (int i = 0; i < PlayerCount; i++) { 
                    UILabel lblUserNameOther = AllPlayerList [i].transform.Find ("UserName").gameObject.GetComponent<UILabel> ();
                    playerMessageLabel = AllPlayerList [i].transform.Find ("lblMyMessage").gameObject.GetComponent<UILabel> ();
                    playerEmoticSprite = AllPlayerList [i].transform.Find ("EmoticSprite").gameObject.GetComponent<UISprite> ();
                    if (lblUserNameOther.text == packet.reqUser) {

                        string s_mess = string.Empty;
                        string indata = packet.reqData;
                        // The prefix test needs more than 8 characters. For example, "Emotic::3"
                        // matches, and the number 3 after the prefix selects sprite "EE2". Text of
                        // 8 characters or fewer is treated as a message.
                        if (indata.Length > 8) {
                            s_mess = indata.Substring (0, 8);
                        }
                        if (s_mess == "Emotic::") {
                            int nE = int.Parse (packet.reqData.Substring (8)) - 1;
                            playerEmoticSprite.spriteName = "EE" + nE.ToString ();
                            EmoticSetState (true);
                            // Panels 1 to 5 get a hide timer. A bubble on panel 0 stays visible.
                            switch (i) {
                                case 1:
                                    StartCoroutine ("WaitingWatchingEmotic1");
                                    break;
                                case 2:
                                    StartCoroutine ("WaitingWatchingEmotic2");
                                    break;
                                case 3:
                                    StartCoroutine ("WaitingWatchingEmotic3");
                                    break;
                                case 4:
                                    StartCoroutine ("WaitingWatchingEmotic4");
                                    break;
                                case 5:
                                    StartCoroutine ("WaitingWatchingEmotic5");
                                    break;
                            }
                        } else {
                            audioSource = AllPlayerList [i].transform.Find ("lblMyMessage").gameObject.GetComponent<AudioSource> ();
                            int n = 0;
                            soundPath = string.Empty;
                            // n is the 1-based position in Common.SpeakSentances. The loop does
                            // not stop at a match, so the last match wins. A match on the third
                            // entry gives "Res/sound/talk/chat_3". With no match, the clip is set
                            // to null, and the clip is only assigned here, not played.
                            foreach (string s in Common.SpeakSentances) {
                                n++;
                                if (s.Equals (packet.reqData)) {
                                    soundPath = "Res/sound/talk/chat_" + n.ToString ();
                                }
                            }
                            if (soundPath == string.Empty) {
                                audioSource.clip = null;
                            } else {
                                audioSource.clip = (AudioClip)Resources.Load (soundPath);
                                audioSource.pitch = 1f;
                            }
                            playerMessageLabel.text = packet.reqData;
                            MessageSetState (true);
                            // Message bubbles use the same panel-to-timer mapping as emoticons.
                            // The bubble on panel 0 gets no timer and stays visible.
                            switch (i) {
                                case 1:
                                    StartCoroutine ("WaitingWatchingMessage1");
                                    break;
                                case 2:
                                    StartCoroutine ("WaitingWatchingMessage2");
                                    break;
                                case 3:
                                    StartCoroutine ("WaitingWatchingMessage3");
                                    break;
                                case 4:
                                    StartCoroutine ("WaitingWatchingMessage4");
                                    break;
                                case 5:
                                    StartCoroutine ("WaitingWatchingMessage5");
                                    break;
                            }
                        }
                    }
                }
                break;
            // reqData carries the nickname of the player who has finished arranging. Their panel
            // switches from the in-progress sprite to the complete sprite.
            case 102:

                string strNickName = packet.reqData;

                for (int i = 0; i < PlayerCount; i++) {
                    UILabel lblUserNameOther = playerPanels [i].transform.Find ("UserName").gameObject.GetComponent<UILabel> ();

                    if (lblUserNameOther.text == strNickName) {
                        UISprite sptCardArrange = playerPanels [i].transform.Find ("CardArrange").gameObject.GetComponent<UISprite> ();
                        UISprite sptCardArrangeComplete = playerPanels [i].transform.Find ("CardArrangeComplete").gameObject.GetComponent<UISprite> ();

                        sptCardArrange.gameObject.SetActive (false);
                        sptCardArrangeComplete.gameObject.SetActive (true);
                    }
                }

                break;
            // voiceAudio is copied into voiceChatAudio before PlayVoiceChat is started by name.
            case 116:
                voiceChatAudio = voiceAudio;
                StartCoroutine ("PlayVoiceChat");
                break;
        }
    }

    /// <summary>
    /// Adds one agree to the count in prefs. When the count equals PlayerCount-1 (everyone except
    /// the requester), the room is closed. For example, with 4 players the third agree gives 3 == 3
    /// and closes the room, and fewer agrees only relabel the agreeing player's row.
    /// </summary>
    void SetCurrentAgreeStatus (string AgreePressedUser) {
        PlayerCount = int.Parse (GetPrefs ("PeopleCount"));

        string strNickName = AgreePressedUser;

        CurAgreePlayerCount = int.Parse (GetPrefs ("CurAgreePlayerCount"));
        CurAgreePlayerCount++;
        SetPrefs ("CurAgreePlayerCount", CurAgreePlayerCount.ToString ());

        if ((PlayerCount - 1) == CurAgreePlayerCount) {
            SetPrefs ("CurGameState", "Closed");

            RoomCloseAlertPanel.gameObject.SetActive (false);
            StopCoroutine ("RoomCloseTimeCounter");

            // If the round result panel is already showing, only the buttons are swapped to the
            // overall result. Otherwise Touch_ThisGameEnd is run.
            if (ThisGameResultObject.GetComponent<UIPanel> ().isActiveAndEnabled) {
                RoomCloseButton.gameObject.GetComponent<UIButton> ().isEnabled = false;
                ThisGameEndButton.SetActive (false);
                GameAllResultButton.SetActive (true);
            } else {
                Touch_ThisGameEnd ();
            }
        } else {
            // The matched text must equal the nickname exactly; SetAgreeDefaultStatus and the
            // restore path both write the bare name.
            for (int i = 0; i < PlayerCount; i++) {
                UILabel lblCurUserName = AgreePanelInfos [i].transform.Find ("CurUserName").gameObject.GetComponent<UILabel> ();
                UILabel lblCurUserState = AgreePanelInfos [i].transform.Find ("CurUserState").gameObject.GetComponent<UILabel> ();

                if (lblCurUserName.text == strNickName) {
                    lblCurUserState.text = "同意";
                }
            }
        }
    }

    /// <summary>
    /// Sets up a fresh vote panel for a close request from CloserUserName. Every other player's row
    /// starts with the "未确定..." text. It uses PlayerNameList from SetSocketStat, so both must agree
    /// on PlayerCount.
    /// </summary>
    void SetAgreeDefaultStatus (string CloserUserName) {
        RoomCloseAlertPanel.gameObject.SetActive (true);

        PlayerCount = int.Parse (GetPrefs ("PeopleCount"));

        UILabel lblRequestSentUser = RoomCloseAlertPanel.transform.Find ("RequestSentUser").gameObject.GetComponent<UILabel> ();

        UIButton btnAgree = RoomCloseAlertPanel.transform.Find ("AgreeButton").gameObject.GetComponent<UIButton> ();
        UIButton btnDisagree = RoomCloseAlertPanel.transform.Find ("DisagreeeButton").gameObject.GetComponent<UIButton> ();

        lblRequestSentUser.text = CloserUserName;

        btnAgree.gameObject.SetActive (true);
        btnDisagree.gameObject.SetActive (true);

        int n = 0;
        // Rows are packed in list order without gaps. For example, with 4 players and the closer
        // second, rows 0, 1 and 2 get the other three names.
        for (int i = 0; i < PlayerCount; i++) {
            if (PlayerNameList [i] != CloserUserName) {
                AgreePanelInfos [n].SetActive (true);

                UILabel lblCurUserName = AgreePanelInfos [n].transform.Find ("CurUserName").gameObject.GetComponent<UILabel> ();
                UILabel lblCurUserState = AgreePanelInfos [n].transform.Find ("CurUserState").gameObject.GetComponent<UILabel> ();

                lblCurUserName.text = PlayerNameList [i];
                lblCurUserState.text = "未确定...";
                n++;
            }
        }

        // Hides rows from PlayerCount-1 up to 5, leaving exactly PlayerCount-1 rows visible. With
        // 4 players, rows 3 to 5 are hidden. AgreePanelInfos must have 6 entries.
        for (int i = PlayerCount - 1; i < 6; i++) {
            AgreePanelInfos [i].SetActive (false);
        }
    }
    /// <summary>
    /// Acts on whatever playerMessageLabel points to at the moment of the call. When exactly two
    /// tweeners are attached, showing resets both so the animation replays, and both are enabled or
    /// disabled with the label. With any other number of tweeners, only the label's active state
    /// changes.
    /// </summary>
    void MessageSetState (bool bState) {
        UITweener[] tweens = playerMessageLabel.GetComponents<UITweener> ();
        if (tweens.Length == 2) {
            if (bState) {
                tweens [0].ResetToBeginning ();
                tweens [1].ResetToBeginning ();
            }
            tweens [0].enabled = bState;
            tweens [1].enabled = bState;
        }
        playerMessageLabel.gameObject.SetActive (bState);
    }
    /// <summary>
    /// Same as MessageSetState but for the emoticon sprite held in playerEmoticSprite.
    /// </summary>
    void EmoticSetState (bool bState) {
        UITweener[] tweens = playerEmoticSprite.GetComponents<UITweener> ();
        if (tweens.Length == 2) {
            if (bState) {
                tweens [0].ResetToBeginning ();
                tweens [1].ResetToBeginning ();
            }
            tweens [0].enabled = bState;
            tweens [1].enabled = bState;
        }
        playerEmoticSprite.gameObject.SetActive (bState);
    }
    /// <summary>
    /// Hides panel 1's message after WaitForSeconds(5). The label is looked up again on
    /// playerPanels[1] because the shared field may point to another panel by then. Packet 115
    /// found the label under AllPlayerList instead.
    /// </summary>
    IEnumerator WaitingWatchingMessage1 () {
        yield return new WaitForSeconds (5);
        playerMessageLabel = playerPanels [1].transform.Find ("lblMyMessage").gameObject.GetComponent<UILabel> ();
        MessageSetState (false);
        StopCoroutine ("WaitingWatchingMessage1");
    }
    /// <summary>
    /// Hides panel 1's emoticon after 2 seconds, looking the sprite up again on playerPanels[1] for
    /// the same reason as the message timer.
    /// </summary>
    IEnumerator WaitingWatchingEmotic1 () {
        yield return new WaitForSeconds (2);
        playerEmoticSprite = playerPanels [1].transform.Find ("EmoticSprite").gameObject.GetComponent<UISprite> ();
        EmoticSetState (false);
        StopCoroutine ("WaitingWatchingEmotic1");
    }
    /// <summary>
    /// Same 5-second hide as panel 1, for panel 2's message.
    /// </summary>
    IEnumerator WaitingWatchingMessage2 () {
        yield return new WaitForSeconds (5);
        playerMessageLabel = playerPanels [2].transform.Find ("lblMyMessage").gameObject.GetComponent<UILabel> ();
        MessageSetState (false);
        StopCoroutine ("WaitingWatchingMessage2");
    }
    /// <summary>
    /// Same 2-second hide for panel 2's emoticon.
    /// </summary>
    IEnumerator WaitingWatchingEmotic2 () {
        yield return new WaitForSeconds (2);
        playerEmoticSprite = playerPanels [2].transform.Find ("EmoticSprite").gameObject.GetComponent<UISprite> ();
        EmoticSetState (false);
        StopCoroutine ("WaitingWatchingEmotic2");
    }
    /// <summary>
    /// Same 5-second hide for panel 3's message.
    /// </summary>
    IEnumerator WaitingWatchingMessage3 () {
        yield return new WaitForSeconds (5);
        playerMessageLabel = playerPanels [3].transform.Find ("lblMyMessage").gameObject.GetComponent<UILabel> ();
        MessageSetState (false);
        StopCoroutine ("WaitingWatchingMessage3");
    }
    /// <summary>
    /// Same 2-second hide for panel 3's emoticon.
    /// </summary>
    IEnumerator WaitingWatchingEmotic3 () {
        yield return new WaitForSeconds (2);
        playerEmoticSprite = playerPanels [3].transform.Find ("EmoticSprite").gameObject.GetComponent<UISprite> ();
        EmoticSetState (false);
        StopCoroutine ("WaitingWatchingEmotic3");
    }
    /// <summary>
    /// Same 5-second hide for panel 4's message.
    /// </summary>
    IEnumerator WaitingWatchingMessage4 () {
        yield return new WaitForSeconds (5);
        playerMessageLabel = playerPanels [4].transform.Find ("lblMyMessage").gameObject.GetComponent<UILabel> ();
        MessageSetState (false);
        StopCoroutine ("WaitingWatchingMessage4");
    }
    /// <summary>
    /// Same 2-second hide for panel 4's emoticon.
    /// </summary>
    IEnumerator WaitingWatchingEmotic4 () {
        yield return new WaitForSeconds (2);
        playerEmoticSprite = playerPanels [4].transform.Find ("EmoticSprite").gameObject.GetComponent<UISprite> ();
        EmoticSetState (false);
        StopCoroutine ("WaitingWatchingEmotic4");
    }
    /// <summary>
    /// Same 5-second hide for panel 5's message. Panel 5 is the highest index that packet 115 gives
    /// a timer.
    /// </summary>
    IEnumerator WaitingWatchingMessage5 () {
        yield return new WaitForSeconds (5);
        playerMessageLabel = playerPanels [5].transform.Find ("lblMyMessage").gameObject.GetComponent<UILabel> ();
        MessageSetState (false);
        StopCoroutine ("WaitingWatchingMessage5");
    }
    /// <summary>
    /// Same 2-second hide for panel 5's emoticon. A new emoticon on the same panel starts another
    /// timer by the same name, and each timer hides the sprite when it ends.
    /// </summary>
    IEnumerator WaitingWatchingEmotic5 () {
        yield return new WaitForSeconds (2);
        playerEmoticSprite = playerPanels [5].transform.Find ("EmoticSprite").gameObject.GetComponent<UISprite> ();
        EmoticSetState (false);
        StopCoroutine ("WaitingWatchingEmotic5");
    }
}
