// The host's part for the GamePlay scene: the objects its scripts bind (inspector fields and the names
// they find, nested as deep as they walk parents), the prefabs and sprites they load, and the way the
// program gets a player to a table (log in, create a room in the lobby, the others join).
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using poker.Core.Packet;
using Poker.Core.Poker;
using UnityEngine;
using Xunit;

public static class GamePlayScene
{
    public static GamePlayBackground background;
    public static CardArrange cards;
    public static RoomInfoDlg roomInfo;
    public static GameObject[] seats;
    public static GameObject arrangePanel;
    public static UIButton[] hintButtons;
    public static UIButton[] rowButtons;
    public static UIButton[] cancelButtons;
    public static UIButton readyButton, wechatButton, throwButton, withdrawButton;
    public static GameObject errorSentence, pleasePlay, myReadyLabel, backToLobby;
    public static UILabel roomNumberLabel, seatCountLabel, timeLabel;

    static bool registered;

    // The prefabs and sprites the table loads, and the scene.
    public static void Register()
    {
        if (registered)
        {
            return;
        }
        registered = true;

        // Card1 as InitCardWithAnimation uses it: a flip of two scale tweens (the first one's finish shows
        // the face), the deal's move, the tap button, the sprite, the deal sound and PokerCard.
        GameObject card = Host.Prefab("Prefabs/Card1");
        card.AddComponent<UI2DSprite>();
        card.AddComponent<UIButton>();
        TweenScale shrink = card.AddComponent<TweenScale>();
        shrink.to = new Vector3(0, 1, 1);
        shrink.duration = 0.2f;
        TweenScale grow = card.AddComponent<TweenScale>();
        grow.from = new Vector3(0, 1, 1);
        grow.duration = 0.2f;
        card.AddComponent<TweenPosition>().duration = 0.3f;
        card.AddComponent<AudioSource>();
        card.AddComponent<PokerCard>();

        Host.PlaceBlankSprites("Res/New/GamePlay/SmallCard", 55);
        Host.PlaceBlankSprites("Res/New/GamePlay/SoSmallCard", 55);
        for (int i = 1; i <= 10; i++)
        {
            Host.PlaceBlankSprites("Res/New/GamePlay/ScoreMode_" + i, 1);
        }
        // The shots at the result: the guns' animations (15 frames, three shots of five) and the holes;
        // the machine gun's coming (to Plist9_20) and its shot at each target (to Plist10_3).
        Sprite[] frames = Host.PlaceBlankSprites("Res/Gun/Plist1", 15);
        foreach (string gun in new string[] { "GunAni_RG_Right", "GunAni_SG_RightTop", "GunAni_RG_Bottom", "GunAni_SG_Bottom", "GunAni_RG_Left", "GunAni_SG_LeftTop" })
        {
            GameObject prefab = Host.Prefab("Prefabs/" + gun);
            prefab.AddComponent<UI2DSprite>().sprite2D = frames[0];
            prefab.AddComponent<UI2DSpriteAnimation>().frames = frames;
        }
        Sprite[] coming = Host.PlaceBlankSprites("Res/Gun/Plist9", 21);
        Sprite[] burst = Host.PlaceBlankSprites("Res/Gun/Plist10", 4);
        foreach (string gun in new string[] { "ComingMachineGun", "ShootingMachineGun" })
        {
            GameObject prefab = Host.Prefab("Prefabs/" + gun);
            Sprite[] gunFrames = gun == "ComingMachineGun" ? coming : burst;
            prefab.AddComponent<UI2DSprite>().sprite2D = gunFrames[0];
            prefab.AddComponent<UI2DSpriteAnimation>().frames = gunFrames;
            prefab.AddComponent<AudioSource>();
        }
        for (int i = 1; i <= 3; i++)
        {
            Host.Prefab("Prefabs/BulletHoleSprite" + i).AddComponent<AudioSource>();
        }
        Host.AddScene("GamePlay", Build);
    }

    static void Build()
    {
        GameObject root = new GameObject("UI Root");
        GameObject bg = Scenes.Child(root, "BackgroundPanel");
        bg.AddComponent<UIPanel>();
        bg.AddComponent<AudioSource>();
        GameObject cardPanel = Scenes.Child(bg, "CardPanel");
        cardPanel.AddComponent<UIPanel>();
        cardPanel.AddComponent<AudioSource>();
        background = bg.AddComponent<GamePlayBackground>();
        cards = cardPanel.AddComponent<CardArrange>();
        cardPanel.AddComponent<ScreenRec>()._uiCamera = Scenes.Child(root, "Camera").AddComponent<Camera>();
        GamePlayBackground g = background;
        CardArrange c = cards;

        GameObject music = Scenes.Child(bg, "Background");
        music.AddComponent<AudioSource>();
        g.objBackground = music;
        c.objChatMsg = Scenes.Child(bg, "ChatMsg");
        c.objChatMsg.AddComponent<AudioSource>();
        c.GamePlayBackgroundPanel = bg;

        g.lblCurRoundNumber = Scenes.Label(bg, "CurRound");
        g.lblAllRoundNumber = Scenes.Label(bg, "AllRound");
        seatCountLabel = g.GamePlay_PeopleCount = Scenes.Label(bg, "PeopleCount");
        roomNumberLabel = g.GamePlay_RoomNumber = Scenes.Label(bg, "RoomNumber");
        g.sprReady = Sprite(bg, "Ready");
        g.sprPleasePlay = c.lblPleasePlay = Sprite(bg, "PleasePlay");
        pleasePlay = c.lblPleasePlay.gameObject;
        pleasePlay.AddComponent<AudioSource>();
        g.sprStartCompareCard = c.lblStartCompareCard = Sprite(bg, "StartCompareCard");
        c.lblStartCompareCard.gameObject.AddComponent<AudioSource>();
        g.sprMenuShow = c.MenuShowSprite = Sprite(bg, "MenuShow");
        g.sprMenuHide = c.MenuHideSprite = Sprite(bg, "MenuHide");
        g.sprReadyButton = Sprite(bg, "ReadyButton");
        c.ReadyButton = g.sprReadyButton.gameObject;
        readyButton = Scenes.Button(c.ReadyButton, c, "TouchReadyButton");
        g.sprWeChatButton = Sprite(bg, "WeChatButton");
        c.WeChatButton = g.sprWeChatButton.gameObject;
        wechatButton = Scenes.Button(c.WeChatButton, g, "TouchWechatButton");
        c.MyReadyLabel = g.MyReadyLabel = myReadyLabel = Scenes.Hidden(bg, "MyReadyLabel");
        myReadyLabel.AddComponent<UISprite>();
        c.BackToDaTing = Sprite(bg, "BackToDaTing");
        backToLobby = g.BackToDaTing = c.GotoDaTingButton = c.BackToDaTing.gameObject;
        Scenes.Button(backToLobby, g, "TouchBackToMain");
        c.RoomCloseButton = g.RoomCloseButton = Scenes.Child(bg, "RoomCloseButton");
        Scenes.Button(c.RoomCloseButton, c, "Touch_RoomClose");
        c.GameAllResultButton = Scenes.Hidden(bg, "GameAllResultButton");
        c.ThisGameEndButton = Scenes.Hidden(bg, "ThisGameEndButton");
        Scenes.Button(c.ThisGameEndButton, c, "Touch_ThisGameEnd");
        c.MachineGunPanel = Scenes.Child(bg, "MachineGunPanel");
        c.KillKillKillLabel = Scenes.Hidden(bg, "KillKillKillLabel");
        c.CloseFailedPanelObj = Scenes.Hidden(bg, "CloseFailedPanel");

        GameObject menu = Scenes.Child(bg, "MenuPanel");
        g.menuPanel = menu.AddComponent<UIPanel>();
        c.MenuDlgObject = menu;
        foreach (string name in new string[] { "EffectMusicChecked", "EffectMusicUnchecked", "BackMusicChecked", "BackMusicUnchecked" })
        {
            Sprite(menu, name);
        }
        menu.AddComponent<GameMenuDlg>().objBackgroundPanel = music;

        // The seats: the local player is always Player1Panel, which the chat scripts find by name.
        seats = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject seat = seats[i] = Scenes.Child(bg, "Player" + (i + 1) + "Panel");
            seat.AddComponent<UIPanel>();
            Scenes.Label(seat, "UserName").text = "New Label";
            Scenes.Label(seat, "Score");
            Scenes.Label(seat, "lblMyMessage").gameObject.AddComponent<AudioSource>();
            foreach (string name in new string[] { "EmoticSprite", "Creater", "ReadyFinished", "CardArrange", "CardArrangeComplete", "BlackIcon" })
            {
                Sprite(seat, name);
            }
            Face(seat);
            Scenes.Hidden(seat, "BulletPanel").AddComponent<UIPanel>();
            GameObject shots = Scenes.Child(seat, "AniPanel");
            shots.AddComponent<UIPanel>();
            shots.AddComponent<AudioSource>();
        }
        g.playerPanels = c.playerPanels = seats;

        // The arrange panel: the row areas, their cancel buttons (PanClose1-3), withdraw, throw, the
        // error sentence, the nine hand-type buttons (the ninth is FiveButton) and the countdown.
        arrangePanel = Scenes.Child(bg, "ArrangePanel");
        c.arrangPanel = g.CardArrangPanel = arrangePanel.AddComponent<UIPanel>();
        rowButtons = new UIButton[3];
        cancelButtons = new UIButton[3];
        UISprite[] closes = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            rowButtons[i] = Scenes.Button(Scenes.Child(arrangePanel, "Pan" + (i + 1)), c, "TouchPan" + (i + 1));
            closes[i] = Sprite(arrangePanel, "CancelButton" + (i + 1));
            cancelButtons[i] = Scenes.Button(closes[i].gameObject, c, "ClosePan" + (i + 1));
        }
        c.PanClose1 = closes[0];
        c.PanClose2 = closes[1];
        c.PanClose3 = closes[2];
        withdrawButton = Scenes.Button(Sprite(arrangePanel, "WithDrawCard").gameObject, c, "Touch_WithDrawButton");
        throwButton = Scenes.Button(Sprite(arrangePanel, "ThrowCard").gameObject, c, "Touch_ThrowCardButton");
        errorSentence = Sprite(arrangePanel, "ErrorSentence").gameObject;
        string[] hints = { "TwoCard", "TwoTwoCard", "ThreeCard", "StraightCard", "FlashCard", "ThreeTwoCard", "FourCard", "StraightFlashCard", "FiveCard" };
        hintButtons = new UIButton[9];
        c.GroupCardButtons = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            c.GroupCardButtons[i] = i < 8 ? Scenes.Child(arrangePanel, hints[i]) : Scenes.Hidden(arrangePanel, hints[i]);
            hintButtons[i] = Scenes.Button(c.GroupCardButtons[i], c, "Touch_" + hints[i]);
        }
        c.FiveButton = c.GroupCardButtons[8];
        GameObject counter = Scenes.Child(arrangePanel, "TimeCounterPanel");
        c.TimeCounterPanel = counter.AddComponent<UIPanel>();
        timeLabel = c.lblTimeCounter = Scenes.Label(counter, "lblTimeCounter");

        // The chat dialog, nested as ChattingDlg and ChatValue walk it: an entry's fifth parent holds
        // Player1Panel, its fourth holds EmoticonArea.
        GameObject chat = Scenes.Child(bg, "ChattingPanel");
        ChattingDlg dlg = chat.AddComponent<ChattingDlg>();
        c.ChattingPanel = dlg.ChattingPanel = chat.AddComponent<UIPanel>();
        c.ChatArea = dlg.ChatArea = dlg.MessageChatPanel = Panel(chat, "ChatArea");
        c.Scrollview = dlg.Scrollview = Panel(c.ChatArea.gameObject, "Scrollview");
        UILabel phrase = Scenes.Label(Scenes.Child(c.Scrollview.gameObject, "Grid"), "Chat1");
        phrase.text = Common.SpeakSentances[0];
        phrase.gameObject.AddComponent<ChatValue>();
        c.Emotic = dlg.Emotic = dlg.EmoticChatPanel = Panel(chat, "EmoticonArea");
        c.EmoticScroll = dlg.EmoticScroll = Panel(c.Emotic.gameObject, "EmoticScroll");
        Sprite(Scenes.Child(c.EmoticScroll.gameObject, "Grid"), "Emo_1").gameObject.AddComponent<ChatValue>();
        dlg.MessageLabel = Scenes.Label(chat, "MessageLabel");

        // The room-info popup (hidden until shown) with its six seats.
        GameObject info = Scenes.Hidden(bg, "RoomInfoPanel");
        info.AddComponent<UIPanel>();
        roomInfo = info.AddComponent<RoomInfoDlg>();
        roomInfo.lblRoomNumber = Scenes.Label(info, "RoomNumber");
        roomInfo.roomInfo_PlayersPanel = new UIPanel[6];
        g.roomInfoDlgPanels = g.playerInfoPanels = c.playerInfoPanels = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject seat = g.playerInfoPanels[i] = Scenes.Child(info, "Player" + (i + 1));
            roomInfo.roomInfo_PlayersPanel[i] = seat.AddComponent<UIPanel>();
            Scenes.Label(seat, "UserName");
            Scenes.Label(seat, "ID");
            Scenes.Label(seat, "IP");
            Sprite(seat, "BlackIcon");
            Face(seat);
        }
        g.RoomInfoPanelObject = info;

        // Beside the background: the round scores (each line's name, scores, special mark and small
        // cards), the final result, the special-hand alert, the room-close vote (which CardArrange
        // finds from its grandparent) and the compare panels.
        GameObject score = Scenes.Hidden(root, "ScorePanel");
        score.AddComponent<UIPanel>();
        GameObject result = Scenes.Hidden(root, "ResultPanel");
        c.ResultPanel = result.AddComponent<UIPanel>();
        g.ResultPanelObject = result;
        g.gameResult_PlayerPanelLists = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject line = Scenes.Child(score, "Player" + (i + 1) + "_Score_Panel");
            Sprite(line, "Creater");
            Sprite(line, "Player_None_Back");
            foreach (string name in new string[] { "Label_Name", "Label_ThisPlayScore", "Label_AllScore", "SpecialCard" })
            {
                Scenes.Label(line, name);
            }
            Cards(Panel(line, "Result_Card_Panel").gameObject, false);
            GameObject all = g.gameResult_PlayerPanelLists[i] = Scenes.Child(result, "Player" + (i + 1) + "_AllScore_Panel");
            Sprite(all, "Creater");
            Face(all);
            foreach (string name in new string[] { "Label_Name", "Label_AccountID", "Label_AllScore" })
            {
                Scenes.Label(all, name);
            }
        }
        result.AddComponent<GameResultDlg>().GameResultPanels = g.gameResult_PlayerPanelLists;
        GameObject special = Scenes.Child(root, "SpecialPanel");
        special.AddComponent<UIPanel>();
        for (int i = 1; i <= 14; i++)
        {
            Sprite(special, "SpecialCardTitle_" + i);
        }
        GameObject vote = Scenes.Hidden(root, "RoomCloseAgreeDlgPanel");
        vote.AddComponent<UIPanel>();
        c.RequestSentUserLabel = Scenes.Label(vote, "RequestSentUser");
        c.RoomCloseOKButton = Scenes.Child(vote, "AgreeButton");
        Scenes.Button(c.RoomCloseOKButton, c, "Touch_RoomCloseAgree");
        c.RoomCloseCancelButton = Scenes.Child(vote, "DisagreeeButton");
        Scenes.Button(c.RoomCloseCancelButton, c, "Touch_RoomCloseDisagree");
        c.RoomCloseTimeLabel = Scenes.Label(vote, "RoomCloseTimeLabel");
        c.AgreePanelInfos = new GameObject[6];
        c.CompareCardPanelList = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            c.AgreePanelInfos[i] = Scenes.Child(vote, "AgreePanelInfo" + (i + 1));
            Scenes.Label(c.AgreePanelInfos[i], "CurUserName");
            Scenes.Label(c.AgreePanelInfos[i], "CurUserState");

            // A compare panel: 13 cards, the rows' hand types and scores, the special titles and score.
            GameObject compare = c.CompareCardPanelList[i] = Scenes.Child(root, "CompareCardPanel" + (i + 1));
            Cards(compare, true);
            for (int r = 1; r <= 3; r++)
            {
                Sprite(compare, "ScoreMode" + r).gameObject.AddComponent<AudioSource>();
                Scenes.Hidden(compare, "lblScoreSum_" + r).AddComponent<UILabel>();
            }
            for (int t = 1; t <= 14; t++)
            {
                Scenes.Hidden(compare, "SpecialCardTitle_" + t).AddComponent<UISprite>();
            }
            Scenes.Label(compare, "lblSpecialScore");
        }
    }

    // The 13 card slots of a compare panel (which flip over with two scale tweens, off until used)
    // or of a round-table line.
    static void Cards(GameObject panel, bool flips)
    {
        for (int r = 1; r <= 3; r++)
        {
            for (int i = 1; i <= (r == 1 ? 3 : 5); i++)
            {
                GameObject card = Scenes.Child(panel, r + "_" + i);
                card.AddComponent<UI2DSprite>();
                for (int t = 0; flips && t < 2; t++)
                {
                    TweenScale flip = card.AddComponent<TweenScale>();
                    flip.enabled = false;
                    flip.duration = 0.2f;
                    flip.to = new Vector3(t, 1, 1);
                    flip.from = new Vector3(1 - t, 1, 1);
                }
            }
        }
    }

    static UISprite Sprite(GameObject parent, string name)
    {
        return Scenes.Child(parent, name).AddComponent<UISprite>();
    }

    static UIPanel Panel(GameObject parent, string name)
    {
        return Scenes.Child(parent, name).AddComponent<UIPanel>();
    }

    // An avatar: the downloaded WeChat face (Icon) and the built-in one (logo_sprite).
    static void Face(GameObject parent)
    {
        GameObject icon = Scenes.Child(parent, "Icon");
        icon.AddComponent<UITexture>();
        icon.AddComponent<Download2DSprite>();
        Scenes.Child(parent, "logo_sprite").AddComponent<UI2DSprite>();
    }

    // Logs in as nick, creates a room of the given seats and mode for 10 rounds through the lobby's
    // create dialog and seats RawClients in the other places; returns once the table is in the ready
    // stage (106 handed the socket to CardArrange).
    public static RawClient[] CreateTable(string nick, int seatCount, int mode = 0)
    {
        CreateRoom(nick, seatCount, mode);
        return Seat(seatCount - 1);
    }

    // Up to the GamePlay scene, alone at the new table.
    public static void CreateRoom(string nick, int seatCount, int mode)
    {
        Register();
        Harness.LoginAs(nick);
        Main main = Scenes.main;
        main.Getting_MyCreatedRoom_State();
        Harness.RunUntil(() => main.CreateRoomOjbect.activeSelf);

        // The create dialog as its toggles leave it (CardGameModeProc, ManagePlayer, ManageRoom, ManageSuit)
        // and the price they show in JewelCount.
        PlayerPrefs.SetString("CardGameMode", mode.ToString());
        PlayerPrefs.SetString("ManCount", seatCount.ToString());
        PlayerPrefs.SetString("RoundCount", "10");
        PlayerPrefs.SetString("AddMainSuit", "3");
        PlayerPrefs.SetString("AddSubSuit", "-1");
        CreatRoomDlg create = main.CreateRoomOjbect.AddComponent<CreatRoomDlg>();
        create.ItemCountLabel = main.ItemCountLabel;
        create.MyItemCount = main.MyItemCount;
        main.ItemCountLabel.text = create.CalcDiamondForCreate(mode, 10, seatCount).ToString();
        create.ShowGamePlayScene();
        Harness.RunUntil(() => Harness.Scene == "GamePlay" && BaseGame._socket.gameManager == background);
    }

    // A table of RawClients only: the first creates the room, the others join, and all have entered.
    public static RawClient[] RawTable(int count, out string number)
    {
        RawClient[] table = new RawClient[count];
        for (int i = 0; i < count; i++)
        {
            table[i] = new RawClient(Harness.NewNick("Seat"));
        }
        Harness.Server.GiveBonus(table[0].Nick, 100);
        NewRoomInfo room = new NewRoomInfo();
        room.reqID = 105;
        room.peopleCount = count;
        room.RoundCount = 10;
        table[0].Send(room);
        number = table[0].Receive<SocketPacket>(105).reqData;
        for (int i = 1; i < count; i++)
        {
            table[i].Send(107, number);
            table[i].Receive(107);
        }
        foreach (RawClient raw in table)
        {
            raw.Send(108, number);
        }
        table[0].Receive(106);
        return table;
    }

    // This device, online at the Login scene, takes over a seat: it keeps the nickname and the card
    // mode of its last room, asks the server to restore the game (99) and lands at the table.
    public static void Resume(string nick)
    {
        Register();
        Harness.StartLogin();
        // The Login scene sometimes connects twice in a row (seen when a test follows another: the
        // first connection is reset), so the restore request waits until the connection settles.
        Harness.Frames(100);
        Harness.RunUntil(() => BaseGame.bServerOnline && !BaseGame._isReconnecting);
        PlayerPrefs.SetString("NickName", nick);
        PlayerPrefs.SetString("CardGameMode", "0");
        cards = null;
        Scenes.login.StartCoroutine("GameRestore");
        Harness.RunUntil(() => Harness.Scene == "GamePlay" && cards != null && BaseGame._socket.gameManager == cards);
        Harness.Frames(2);
    }

    // RawClients join the room by its number (faces 1, 2, ...) and enter it.
    public static RawClient[] Seat(int count)
    {
        string room = PlayerPrefs.GetString("RoomNumber");
        RawClient[] others = new RawClient[count];
        for (int i = 0; i < count; i++)
        {
            others[i] = new RawClient(Harness.NewNick("Seat"));
            others[i].Send(107, room, (i + 1).ToString());
            others[i].Receive(107);
            others[i].Send(108, room);
        }
        Harness.RunUntil(() => BaseGame._socket.gameManager == cards);
        return others;
    }

    // Everyone gets ready, the others first, and the deal arrives. A chosen hand replaces the dealt one
    // in the 101 the socket hands to CardArrange, before any frame reads it. secondsGone moves the
    // countdown's start (StartTime) back, as if that long had passed since the last face showed.
    // Returns once the prompt gives way to the arrange panel and the countdown.
    public static void Deal(RawClient[] others, List<Card> hand = null, int secondsGone = 0)
    {
        string room = PlayerPrefs.GetString("RoomNumber");
        foreach (RawClient other in others)
        {
            other.Send(100, room);
        }
        Harness.RunUntil(() => ReadyMarks() == others.Length);
        readyButton.SendMessage("OnClick");

        Stopwatch clock = Stopwatch.StartNew();
        while (!cards.bReceiveSocket)
        {
            Assert.True(clock.Elapsed.TotalSeconds < 10, "no deal");
            Thread.Sleep(2);
        }
        MyCardInfo deal = JsonUnity.JsonUnityDecode<MyCardInfo>(cards.ReceiveMsg);
        Assert.Equal(101, deal.reqID);
        if (hand != null)
        {
            deal.cardList = hand;
            cards.ReceiveMsg = JsonUnity.JsonUnityEncode(deal);
        }
        Harness.RunUntil(() => pleasePlay.activeSelf);
        if (secondsGone > 0)
        {
            PlayerPrefs.SetString("StartTime", System.DateTime.UtcNow.AddSeconds(-secondsGone).ToString());
        }
        Harness.RunUntil(() => !pleasePlay.activeSelf);
    }

    // The others see this player's 102 relayed, send their dealt hands as rows of 3, 5 and 5, and the
    // round's result (103) comes back as the first of them sees it.
    public static RoundInfo FinishRound(RawClient[] others, string nick)
    {
        foreach (RawClient other in others)
        {
            List<Card> dealt = other.Receive<MyCardInfo>(101).cardList;
            Assert.Equal(nick, other.Receive<SocketPacket>(102).reqData);
            HandCardInfo hand = new HandCardInfo();
            hand.reqID = 102;
            hand.reqData = PlayerPrefs.GetString("RoomNumber");
            for (int start = 0; start < 13; start += start == 0 ? 3 : 5)
            {
                LayerCard row = new LayerCard();
                row.CardList = dealt.GetRange(start, start == 0 ? 3 : 5);
                hand.potCardList.Add(row);
            }
            other.Send(hand);
        }
        return others[0].Receive<RoundInfo>(103);
    }

    // The hand as codes (suit * 13 + rank, the sprite index), one string per row.
    public static List<string> Codes(List<LayerCard> rows)
    {
        List<string> codes = new List<string>();
        foreach (LayerCard row in rows)
        {
            List<int> rowCodes = new List<int>();
            foreach (Card card in row.CardList)
            {
                rowCodes.Add((int)card.Suit * 13 + (int)card.Number - 1);
            }
            rowCodes.Sort();
            codes.Add(string.Join(",", rowCodes));
        }
        return codes;
    }

    public static int ReadyMarks()
    {
        int count = 0;
        foreach (GameObject seat in seats)
        {
            if (seat.transform.Find("ReadyFinished").gameObject.activeInHierarchy)
            {
                count++;
            }
        }
        return count;
    }

    public static GameObject CardAt(int number)
    {
        return cards.transform.Find("Card" + number).gameObject;
    }

    // Cards by code (suit * 13 + rank, the sprite index).
    public static List<Card> Hand(params int[] codes)
    {
        List<Card> hand = new List<Card>();
        foreach (int code in codes)
        {
            hand.Add(new Card { Suit = (CardSuit)(code / 13), Number = (CardNumber)(code % 13 + 1) });
        }
        return hand;
    }

    // The others leave, and this session's socket is closed.
    public static void Leave(RawClient[] others)
    {
        foreach (RawClient other in others)
        {
            other.Dispose();
        }
        Harness.CloseSocket();
    }
}
