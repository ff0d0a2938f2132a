// Slips that gave wrong results: each test runs the script that had the slip as the program reaches
// it, against the in-process stand-in server, and failed before the slip was mended.
using System.Collections.Generic;
using poker.Core.Packet;
using Poker.Core.Poker;
using UnityEngine;
using Xunit;

public class SlipTests
{
    // A round dealt while this device was away: the 99 restore (Login.cs) and the redeal on the
    // table lead to the arrange countdown, which counts from the server's start of the round.
    [Fact]
    public void AResumedRoundCountsDownFromTheServersStartTime()
    {
        string number;
        List<RawClient> table = SlipTable.Seat(2, out number);
        try
        {
            foreach (RawClient raw in table)
            {
                raw.Send(100, number);
            }
            table[0].Receive(101);
            SlipTable.Resume(table[0].Nick);

            UILabel counter = SlipTable.ca.lblTimeCounter;
            Harness.RunUntil(() => counter.text != "", 8);
            Assert.InRange(int.Parse(counter.text), 222 - 15, 221);
        }
        finally
        {
            SlipTable.Leave(table);
        }
    }

    // A close vote in progress when this device resumes; a later "agree" from another player shows
    // against that player's name.
    [Fact]
    public void AResumedCloseVoteShowsALaterAgree()
    {
        string number;
        List<RawClient> table = SlipTable.Seat(3, out number);
        try
        {
            table[1].Send(100, number);
            table[0].Receive(100);
            table[0].Send(109, "AfterGamePlay");
            table[1].Receive(109);
            SlipTable.Resume(table[1].Nick);
            Harness.RunUntil(() => SlipTable.ca.AgreePanelInfos[1].activeSelf);

            table[2].Send(110, "OK");
            // The restored vote lists the others but the requester, in table order: this player, then the voter.
            UILabel state = SlipTable.ca.AgreePanelInfos[1].transform.Find("CurUserState").GetComponent<UILabel>();
            Harness.RunUntil(() => state.text == "同意", 5);
        }
        finally
        {
            SlipTable.Leave(table);
        }
    }

    // The profile popup over the lobby. Only its PC part is reachable here (the stand-in is the
    // Windows editor): the built-in face (UserInfoDlg.cs:64, mobile only) cannot be run.
    [Fact]
    public void TheProfilePopupShowsTheLoggedInPlayer()
    {
        string nick = Harness.NewNick("Profile");
        Harness.LoginAs(nick);
        GameObject popup = Scenes.Hidden(Scenes.main.gameObject, "UserInfoPanel");
        Scenes.Label(popup, "UserName");
        Scenes.Label(popup, "UserID");
        Scenes.Label(popup, "UserIP");
        UserInfoDlg dlg = popup.AddComponent<UserInfoDlg>();
        dlg.UserTempIcon = Scenes.Child(popup, "UserTempIcon").AddComponent<UI2DSprite>();
        dlg.UserWeChatIcon = Scenes.Child(popup, "UserWeChatIcon").AddComponent<UITexture>();

        dlg.ShowDlg();
        Harness.Frames(2);

        Assert.Equal(nick, popup.transform.Find("UserName").GetComponent<UILabel>().text);
        Assert.Equal(Scenes.main.userID.text, popup.transform.Find("UserID").GetComponent<UILabel>().text);
        Assert.Equal(PlayerPrefs.GetString("MyIP"), popup.transform.Find("UserIP").GetComponent<UILabel>().text);
        Assert.Matches(@"^127\.", PlayerPrefs.GetString("MyIP"));
    }

    // The create dialog: the five/six tab, then six players. Both are priced (as four players) and
    // six players get the two default suits.
    [Fact]
    public void FiveAndSixPlayerRoomsArePriced()
    {
        Harness.LoginAs(Harness.NewNick("Price"));
        GameObject panel = Scenes.main.CreateRoomOjbect;
        UILabel jewels = Scenes.Label(panel, "JewelCount");
        GameObject rounds = Toggles(panel, "RoomPanel", null, "Background10", "Background20", "Background30");
        GameObject four = Toggles(panel, "FourPlayerPanel", null, "Background2Man", "Background3Man", "Background4Man");
        GameObject five = Scenes.Hidden(panel, "FivePlayerPanel");
        ManagePlayer players = five.AddComponent<ManagePlayer>();
        players.PlayerCount = 5;
        Toggles(five, null, players, "Background5Man", "Background6Man");
        GameObject suits = Toggles(panel, "SuitPanel", null, "Spades", "Hearts", "Club", "Diamond");
        suits.AddComponent<ManageSuit>();
        suits.SetActive(false);
        CardGameModeProc modes = Scenes.Child(panel, "GameMode").AddComponent<CardGameModeProc>();
        modes.roomPanelObject = rounds;
        modes.fourPlayerPanelObject = four;
        modes.fivePlayerPanelObect = five;
        modes.suitPanelObject = suits;
        modes.sprNotReady = Scenes.Child(panel, "NotReady");
        modes.sprItemCount = Scenes.Child(panel, "ItemCount");
        modes.sprNotice = Scenes.Child(panel, "Notice");
        modes.sprCreateButton = Scenes.Child(panel, "CreateButton");
        Toggles(modes.gameObject, null, modes, "ButtonFiveSix");

        Scenes.main.Getting_MyCreatedRoom_State();
        Harness.RunUntil(() => panel.activeSelf);
        Harness.Frames(2);
        modes.transform.Find("ButtonFiveSix").gameObject.SendMessage("OnClick");
        Harness.Frames(2);
        Assert.Equal("22", jewels.text);

        // Six players cost the same; the suit panel's two-suit defaults come after the price.
        five.transform.Find("Background6Man").gameObject.SendMessage("OnClick");
        Assert.Equal("22", jewels.text);
        Assert.Equal("2", PlayerPrefs.GetString("AddSubSuit"));
    }

    // Chat and emoticon bubbles from the fifth and sixth seats go away after their timers.
    [Fact]
    public void BubblesOverTheFifthAndSixthSeatsGoAway()
    {
        string number;
        List<RawClient> table = SlipTable.Seat(6, out number);
        try
        {
            SlipTable.Resume(table[0].Nick);
            // One at a time: the client keeps only the last message that arrived before a frame.
            for (int seat = 4; seat < 6; seat++)
            {
                table[seat].Send(115, "Hello from " + seat);
                Harness.RunUntil(() => Bubble(seat).text == "Hello from " + seat);
                table[seat].Send(115, "Emotic::3");
                Harness.RunUntil(() => Emoticon(seat).spriteName == "EE2");
            }

            Harness.Frames(300);
            for (int seat = 4; seat < 6; seat++)
            {
                Assert.False(Bubble(seat).gameObject.activeSelf, "chat bubble at seat " + (seat + 1));
                Assert.False(Emoticon(seat).gameObject.activeSelf, "emoticon at seat " + (seat + 1));
            }
        }
        finally
        {
            SlipTable.Leave(table);
        }
    }

    // A round result at a six-seat table (the stand-in server scores no shots or special hands, so
    // the result arrives as the socket would hand it over): this player shoots seats 2 and 5, and
    // seat 6 has a special hand. The shot leaves its bullet hole at seat 5; seat 6's hand flips.
    [Fact]
    public void ASixSeatResultShootsTheFifthSeatAndFlipsTheSixth()
    {
        string number;
        List<RawClient> table = SlipTable.Seat(6, out number);
        try
        {
            SlipTable.Resume(table[0].Nick);
            RoundInfo result = JsonUnity.JsonUnityDecode<RoundInfo>(PlayerPrefs.GetString("RoomAllData"));
            result.reqID = 103;
            foreach (ActivePlayer player in result.playtable.playerList)
            {
                player.layerCardList = new List<LayerCard> { Row(0, 3), Row(3, 5), Row(8, 5) };
            }
            result.playtable.playerList[0].targetPlayerList = new List<string> { table[1].Nick, table[4].Nick };
            result.playtable.playerList[5].specialScore = 3;
            result.playtable.playerList[5].specialScoreMode = (POKERSCORE)21;
            SlipTable.ca.ReceiveMsg = JsonUnity.JsonUnityEncode(result) + "<!--ENDSOCKET-->";
            SlipTable.ca.bReceiveSocket = true;

            GameObject title = SlipTable.ca.CompareCardPanelList[5].transform.Find("SpecialCardTitle_2").gameObject;
            Harness.RunUntil(() => title.activeSelf);
            Assert.NotNull(SlipTable.seats[4].transform.Find("BulletPanel").Find("Ani_BulletHoleSprite1"));
        }
        finally
        {
            SlipTable.Leave(table);
        }
    }

    static UILabel Bubble(int seat)
    {
        return SlipTable.seats[seat].transform.Find("lblMyMessage").GetComponent<UILabel>();
    }

    static UISprite Emoticon(int seat)
    {
        return SlipTable.seats[seat].transform.Find("EmoticSprite").GetComponent<UISprite>();
    }

    static LayerCard Row(int first, int count)
    {
        LayerCard row = new LayerCard();
        for (int i = 0; i < count; i++)
        {
            row.CardList.Add(new Card { Suit = CardSuit.CST_CLUB, Number = (CardNumber)(first + i + 1) });
        }
        return row;
    }

    static int groups = 10;

    // Toggles (one group) under parent, or under a new child of it; each click calls target's
    // OnToggleHandler, as the dialog's NGUI events do.
    static GameObject Toggles(GameObject parent, string holder, MonoBehaviour target, params string[] names)
    {
        GameObject group = holder == null ? parent : Scenes.Child(parent, holder);
        groups++;
        foreach (string name in names)
        {
            UIToggle toggle = Scenes.Child(group, name).AddComponent<UIToggle>();
            toggle.group = groups;
            if (target != null)
            {
                toggle.onChange.Add(new EventDelegate(target, "OnToggleHandler"));
            }
        }
        return group;
    }
}

// The GamePlay scene's objects that GamePlayBackground and CardArrange bind (the scene and its
// prefabs are not in the project), a table seated by raw clients, and this device resuming a seat.
public static class SlipTable
{
    public static CardArrange ca;
    public static GameObject[] seats;
    static bool placed;

    // Seats a new table: the first raw client creates it, the others join, and all have entered.
    public static List<RawClient> Seat(int count, out string number)
    {
        List<RawClient> table = new List<RawClient>();
        for (int i = 0; i < count; i++)
        {
            table.Add(new RawClient(Harness.NewNick("Seat")));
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
        Harness.StartLogin();
        // The Login scene sometimes connects twice in a row (seen when a test follows another: the
        // first connection is reset), so the restore request waits until the connection settles.
        Harness.Frames(100);
        Harness.RunUntil(() => BaseGame.bServerOnline && !BaseGame._isReconnecting);
        PlayerPrefs.SetString("NickName", nick);
        PlayerPrefs.SetString("CardGameMode", "0");
        Register();
        Scenes.login.StartCoroutine("GameRestore");
        Harness.RunUntil(() => Harness.Scene == "GamePlay" && ca != null && BaseGame._socket.gameManager == ca);
        Harness.Frames(2);
    }

    public static void Leave(List<RawClient> table)
    {
        foreach (RawClient raw in table)
        {
            raw.Dispose();
        }
    }

    static void Register()
    {
        if (!placed)
        {
            placed = true;
            Host.PlaceBlankSprites("Res/New/GamePlay/SmallCard", 56);
            GameObject card = Host.Prefab("Prefabs/Card1");
            card.AddComponent<UI2DSprite>();
            card.AddComponent<TweenScale>();
            card.AddComponent<TweenScale>();
            card.AddComponent<TweenPosition>();
            card.AddComponent<UIButton>();
            card.AddComponent<AudioSource>();
            // Gun animations: 15 frames, three shots of five.
            Sprite[] frames = Host.PlaceBlankSprites("Res/Gun/Plist1", 15);
            foreach (string gun in new string[] { "GunAni_RG_Right", "GunAni_SG_RightTop" })
            {
                GameObject prefab = Host.Prefab("Prefabs/" + gun);
                prefab.AddComponent<UI2DSprite>().sprite2D = frames[0];
                prefab.AddComponent<UI2DSpriteAnimation>().frames = frames;
            }
            for (int i = 1; i <= 3; i++)
            {
                Host.Prefab("Prefabs/BulletHoleSprite" + i).AddComponent<AudioSource>();
            }
        }
        ca = null;
        Host.AddScene("GamePlay", Build);
    }

    static void Build()
    {
        GameObject root = new GameObject("UI Root");
        GameObject back = Scenes.Child(root, "BackgroundPanel");
        back.AddComponent<AudioSource>();
        Scenes.Child(back, "ChatMsg").AddComponent<AudioSource>();
        GamePlayBackground gp = back.AddComponent<GamePlayBackground>();
        GameObject cardPanel = Scenes.Child(back, "CardPanel");
        cardPanel.AddComponent<UIPanel>();
        cardPanel.AddComponent<AudioSource>();
        ca = cardPanel.AddComponent<CardArrange>();
        ca.GamePlayBackgroundPanel = gp.objBackground = back;

        gp.lblAllRoundNumber = Scenes.Label(back, "AllRound");
        gp.lblCurRoundNumber = Scenes.Label(back, "CurRound");
        gp.GamePlay_PeopleCount = Scenes.Label(back, "PeopleCount");
        gp.GamePlay_RoomNumber = Scenes.Label(back, "RoomNumber");
        gp.sprMenuShow = ca.MenuShowSprite = Sprite(back, "MenuShow");
        gp.sprMenuHide = ca.MenuHideSprite = Sprite(back, "MenuHide");
        gp.menuPanel = Panel(back, "MenuPanel");
        ca.MenuDlgObject = gp.menuPanel.gameObject;
        gp.sprReady = Sprite(back, "Ready");
        gp.sprPleasePlay = ca.lblPleasePlay = Sprite(back, "PleasePlay");
        ca.lblPleasePlay.gameObject.AddComponent<AudioSource>();
        gp.sprStartCompareCard = ca.lblStartCompareCard = Sprite(back, "StartCompareCard");
        ca.lblStartCompareCard.gameObject.AddComponent<AudioSource>();
        gp.sprReadyButton = Sprite(back, "ReadyButton");
        ca.ReadyButton = gp.sprReadyButton.gameObject;
        gp.sprWeChatButton = Sprite(back, "WeChatButton");
        ca.WeChatButton = gp.sprWeChatButton.gameObject;
        gp.MyReadyLabel = ca.MyReadyLabel = Sprite(back, "MyReadyLabel").gameObject;
        ca.BackToDaTing = Sprite(back, "BackToDaTing");
        gp.BackToDaTing = ca.BackToDaTing.gameObject;
        ca.GotoDaTingButton = Scenes.Child(back, "GotoDaTingButton");
        gp.RoomCloseButton = ca.RoomCloseButton = Scenes.Child(back, "RoomCloseButton");
        ca.RoomCloseButton.AddComponent<UIButton>();

        seats = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject seat = seats[i] = Scenes.Child(back, "Player" + (i + 1) + "Panel");
            foreach (string name in new string[] { "UserName", "Score", "lblMyMessage" })
            {
                Scenes.Label(seat, name);
            }
            seat.transform.Find("lblMyMessage").gameObject.AddComponent<AudioSource>();
            foreach (string name in new string[] { "EmoticSprite", "Creater", "ReadyFinished", "CardArrangeComplete", "CardArrange", "BlackIcon" })
            {
                Sprite(seat, name);
            }
            Scenes.Child(seat, "Icon").AddComponent<UITexture>();
            Scenes.Child(seat, "logo_sprite").AddComponent<UI2DSprite>();
            Panel(seat, "AniPanel").gameObject.AddComponent<AudioSource>();
            Panel(seat, "BulletPanel");
        }
        gp.playerPanels = ca.playerPanels = seats;

        UIPanel arrange = gp.CardArrangPanel = ca.arrangPanel = Panel(back, "ArrangePanel");
        foreach (string name in new string[] { "CancelButton1", "CancelButton2", "CancelButton3", "WithDrawCard", "ThrowCard", "ErrorSentence" })
        {
            Sprite(arrange.gameObject, name);
        }
        ca.GroupCardButtons = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            ca.GroupCardButtons[i] = Scenes.Child(arrange.gameObject, "GroupButton" + i);
            ca.GroupCardButtons[i].AddComponent<UIButton>();
        }
        ca.FiveButton = Scenes.Child(arrange.gameObject, "FiveButton");
        ca.lblTimeCounter = Scenes.Label(arrange.gameObject, "TimeCounter");

        ca.ChattingPanel = Panel(root, "ChattingPanel");
        ca.ChatArea = Panel(root, "ChatArea");
        ca.Scrollview = Panel(root, "Scrollview");
        ca.EmoticScroll = Panel(root, "EmoticScroll");
        ca.Emotic = Panel(root, "Emotic");

        // Round scores (ScorePanel), final scores (ResultPanel), the six compare panels.
        GameObject scores = Panel(root, "ScorePanel").gameObject;
        ca.ResultPanel = Panel(root, "ResultPanel");
        gp.gameResult_PlayerPanelLists = new GameObject[6];
        ca.CompareCardPanelList = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject round = Scenes.Child(scores, "Player" + (i + 1) + "_Score_Panel");
            foreach (string name in new string[] { "Creater", "Player_None_Back" })
            {
                Sprite(round, name);
            }
            foreach (string name in new string[] { "Label_Name", "Label_ThisPlayScore", "Label_AllScore", "SpecialCard" })
            {
                Scenes.Label(round, name);
            }
            gp.gameResult_PlayerPanelLists[i] = Scenes.Child(ca.ResultPanel.gameObject, "Player" + (i + 1) + "_AllScore_Panel");
            Sprite(gp.gameResult_PlayerPanelLists[i], "Creater");

            GameObject compare = ca.CompareCardPanelList[i] = Scenes.Child(root, "ComparePanel" + (i + 1));
            int[] rowLengths = { 3, 5, 5 };
            for (int row = 1; row <= 3; row++)
            {
                for (int slot = 1; slot <= rowLengths[row - 1]; slot++)
                {
                    GameObject flip = Scenes.Child(compare, row + "_" + slot);
                    flip.AddComponent<UI2DSprite>();
                    flip.AddComponent<TweenScale>().duration = 0.2f;
                    flip.AddComponent<TweenScale>().duration = 0.2f;
                    foreach (TweenScale tween in flip.GetComponents<TweenScale>())
                    {
                        tween.enabled = false;
                    }
                }
                Sprite(compare, "ScoreMode" + row);
                Scenes.Label(compare, "lblScoreSum_" + row);
            }
            for (int title = 1; title < 15; title++)
            {
                Scenes.Hidden(compare, "SpecialCardTitle_" + title).AddComponent<UISprite>();
            }
            Scenes.Label(compare, "lblSpecialScore");
        }

        // The room info popup, hidden.
        GameObject info = Scenes.Hidden(root, "RoomInfoPanel");
        RoomInfoDlg roomInfo = info.AddComponent<RoomInfoDlg>();
        roomInfo.lblRoomNumber = Scenes.Label(info, "RoomNumber");
        roomInfo.roomInfo_PlayersPanel = new UIPanel[6];
        gp.playerInfoPanels = ca.playerInfoPanels = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            roomInfo.roomInfo_PlayersPanel[i] = Panel(info, "InfoPlayer" + (i + 1));
            GameObject player = gp.playerInfoPanels[i] = roomInfo.roomInfo_PlayersPanel[i].gameObject;
            foreach (string name in new string[] { "UserName", "ID", "IP" })
            {
                Scenes.Label(player, name);
            }
            Scenes.Child(player, "Icon").AddComponent<UITexture>();
            Scenes.Child(player, "logo_sprite").AddComponent<UI2DSprite>();
            Sprite(player, "BlackIcon");
        }
        gp.RoomInfoPanelObject = info;

        // The close vote, the special-hand alert and the result buttons.
        GameObject vote = Panel(root, "RoomCloseAgreeDlgPanel").gameObject;
        vote.SetActive(false);
        ca.RequestSentUserLabel = Scenes.Label(vote, "RequestSentUser");
        ca.RoomCloseTimeLabel = Scenes.Label(vote, "TimeLabel");
        ca.RoomCloseOKButton = Scenes.Child(vote, "AgreeButton");
        ca.RoomCloseOKButton.AddComponent<UIButton>();
        ca.RoomCloseCancelButton = Scenes.Child(vote, "DisagreeeButton");
        ca.RoomCloseCancelButton.AddComponent<UIButton>();
        ca.AgreePanelInfos = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            ca.AgreePanelInfos[i] = Scenes.Child(vote, "AgreeInfo" + (i + 1));
            Scenes.Label(ca.AgreePanelInfos[i], "CurUserName");
            Scenes.Label(ca.AgreePanelInfos[i], "CurUserState");
        }
        GameObject special = Panel(root, "SpecialPanel").gameObject;
        for (int title = 1; title < 15; title++)
        {
            Sprite(special, "SpecialCardTitle_" + title);
        }
        ca.CloseFailedPanelObj = Scenes.Hidden(root, "CloseFailedPanel");
        ca.GameAllResultButton = Scenes.Hidden(root, "GameAllResultButton");
        ca.ThisGameEndButton = Scenes.Hidden(root, "ThisGameEndButton");
    }

    static UISprite Sprite(GameObject parent, string name)
    {
        return Scenes.Child(parent, name).AddComponent<UISprite>();
    }

    static UIPanel Panel(GameObject parent, string name)
    {
        return Scenes.Child(parent, name).AddComponent<UIPanel>();
    }
}
