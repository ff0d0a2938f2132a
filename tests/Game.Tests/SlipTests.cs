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
        RawClient[] table = GamePlayScene.RawTable(2, out number);
        try
        {
            foreach (RawClient raw in table)
            {
                raw.Send(100, number);
            }
            table[0].Receive(101);
            GamePlayScene.Resume(table[0].Nick);

            UILabel counter = GamePlayScene.cards.lblTimeCounter;
            Harness.RunUntil(() => counter.text != "", 8);
            Assert.InRange(int.Parse(counter.text), 222 - 15, 221);
        }
        finally
        {
            GamePlayScene.Leave(table);
        }
    }

    // A close vote in progress when this device resumes; a later "agree" from another player shows
    // against that player's name.
    [Fact]
    public void AResumedCloseVoteShowsALaterAgree()
    {
        string number;
        RawClient[] table = GamePlayScene.RawTable(3, out number);
        try
        {
            table[1].Send(100, number);
            table[0].Receive(100);
            table[0].Send(109, "AfterGamePlay");
            table[1].Receive(109);
            GamePlayScene.Resume(table[1].Nick);
            Harness.RunUntil(() => GamePlayScene.cards.AgreePanelInfos[1].activeSelf);

            table[2].Send(110, "OK");
            // The restored vote lists the others but the requester, in table order: this player, then the voter.
            UILabel state = GamePlayScene.cards.AgreePanelInfos[1].transform.Find("CurUserState").GetComponent<UILabel>();
            Harness.RunUntil(() => state.text == "同意", 5);
        }
        finally
        {
            GamePlayScene.Leave(table);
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
        LobbyScene.LoginAs(Harness.NewNick("Price"));
        GameObject panel = LobbyScene.CreateDialog();
        UILabel jewels = Scenes.main.ItemCountLabel;
        Scenes.main.Getting_MyCreatedRoom_State();
        Harness.RunUntil(() => panel.activeSelf);
        Harness.Frames(2);
        LobbyScene.Click(panel, "ModePanel/ButtonFiveSix");
        Harness.Frames(1);
        Assert.Equal("22", jewels.text);

        // Six players cost the same; the suit panel's two-suit defaults come after the price.
        LobbyScene.Click(panel, "FivePlayerPanel/Background6Man");
        Assert.Equal("22", jewels.text);
        Assert.Equal("2", PlayerPrefs.GetString("AddSubSuit"));
    }

    // Chat and emoticon bubbles from the fifth and sixth seats go away after their timers.
    [Fact]
    public void BubblesOverTheFifthAndSixthSeatsGoAway()
    {
        string number;
        RawClient[] table = GamePlayScene.RawTable(6, out number);
        try
        {
            GamePlayScene.Resume(table[0].Nick);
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
            GamePlayScene.Leave(table);
        }
    }

    // A round result at a six-seat table (the stand-in server scores no shots or special hands, so
    // the result arrives as the socket would hand it over): this player shoots seats 2 and 5, and
    // seat 6 has a special hand. The shot leaves its bullet hole at seat 5; seat 6's hand flips.
    [Fact]
    public void ASixSeatResultShootsTheFifthSeatAndFlipsTheSixth()
    {
        string number;
        RawClient[] table = GamePlayScene.RawTable(6, out number);
        try
        {
            GamePlayScene.Resume(table[0].Nick);
            RoundInfo result = JsonUnity.JsonUnityDecode<RoundInfo>(PlayerPrefs.GetString("RoomAllData"));
            result.reqID = 103;
            foreach (ActivePlayer player in result.playtable.playerList)
            {
                player.layerCardList = new List<LayerCard> { Row(0, 3), Row(3, 5), Row(8, 5) };
            }
            result.playtable.playerList[0].targetPlayerList = new List<string> { table[1].Nick, table[4].Nick };
            result.playtable.playerList[5].specialScore = 3;
            result.playtable.playerList[5].specialScoreMode = (POKERSCORE)21;
            GamePlayScene.cards.ReceiveMsg = JsonUnity.JsonUnityEncode(result) + "<!--ENDSOCKET-->";
            GamePlayScene.cards.bReceiveSocket = true;

            GameObject title = GamePlayScene.cards.CompareCardPanelList[5].transform.Find("SpecialCardTitle_2").gameObject;
            Harness.RunUntil(() => title.activeSelf);
            Assert.NotNull(GamePlayScene.seats[4].transform.Find("BulletPanel").Find("Ani_BulletHoleSprite1"));
        }
        finally
        {
            GamePlayScene.Leave(table);
        }
    }

    // A shot at the result (two seats, this player shoots the other): the gun's animation comes to
    // the end of its first shot (Plist1_4) three times before the shot is over, though each of its
    // frames stays up for several frames of the game.
    [Fact]
    public void AShotPlaysTheGunsAnimationThreeTimes()
    {
        string number;
        RawClient[] table = GamePlayScene.RawTable(2, out number);
        try
        {
            GamePlayScene.Resume(table[0].Nick);
            Result(result => result.playtable.playerList[0].targetPlayerList = new List<string> { table[1].Nick });

            Transform shots = GamePlayScene.seats[0].transform.Find("AniPanel");
            Harness.RunUntil(() => shots.Find("Ani_GunAni_SG_RightTop") != null);
            int ends = 0;
            string last = "";
            for (Transform gun = shots.Find("Ani_GunAni_SG_RightTop"); gun != null; gun = shots.Find("Ani_GunAni_SG_RightTop"))
            {
                string frame = gun.GetComponent<UI2DSprite>().sprite2D.name;
                if (frame == "Plist1_4" && last != frame)
                {
                    ends++;
                }
                last = frame;
                Harness.Frames(1);
            }
            Assert.True(ends >= 3, "the shot ended after " + ends);
        }
        finally
        {
            GamePlayScene.Leave(table);
        }
    }

    // A five-seat result where this player shoots every other seat: after the single shots the
    // machine gun comes and shoots each of the four others in turn.
    [Fact]
    public void TheMachineGunAtAFiveSeatTableShootsEveryOtherSeat()
    {
        string number;
        RawClient[] table = GamePlayScene.RawTable(5, out number);
        try
        {
            GamePlayScene.Resume(table[0].Nick);
            Result(result => result.playtable.playerList[0].targetPlayerList = new List<string> { table[1].Nick, table[2].Nick, table[3].Nick, table[4].Nick });

            GameObject kill = GamePlayScene.cards.KillKillKillLabel;
            Harness.RunUntil(() => kill.activeSelf, 60);
            bool[] shot = new bool[5];
            Harness.RunUntil(() =>
            {
                for (int seat = 1; seat < 5; seat++)
                {
                    shot[seat] |= GamePlayScene.seats[seat].transform.Find("BulletPanel").Find("Ani_ShootingMachineGun") != null;
                }
                return !kill.activeSelf;
            });
            for (int seat = 1; seat < 5; seat++)
            {
                Assert.True(shot[seat], "machine gun at seat " + (seat + 1));
            }
        }
        finally
        {
            GamePlayScene.Leave(table);
        }
    }

    // A close vote at four seats: another player's agree has reached this device when its
    // connection drops; the restored vote shows that agree, and counts it once, so one more agree
    // leaves the vote open for this player's answer.
    [Fact]
    public void AnAgreeBeforeADroppedConnectionCountsOnce()
    {
        string number;
        RawClient[] table = GamePlayScene.RawTable(4, out number);
        try
        {
            table[1].Send(100, number);
            table[0].Receive(100);
            GamePlayScene.Resume(table[1].Nick);
            table[0].Send(109, "AfterGamePlay");
            GameObject vote = GamePlayScene.cards.transform.parent.parent.Find("RoomCloseAgreeDlgPanel").gameObject;
            Harness.RunUntil(() => vote.activeSelf);
            table[2].Send(110, "OK");
            Harness.RunUntil(() => VoteState(1) == "同意");

            CardArrange before = GamePlayScene.cards;
            SocketClient._clientSocket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
            Harness.RunUntil(() => GamePlayScene.cards != before && BaseGame._socket.gameManager == GamePlayScene.cards, 20);
            vote = GamePlayScene.cards.transform.parent.parent.Find("RoomCloseAgreeDlgPanel").gameObject;
            Harness.RunUntil(() => vote.activeSelf && VoteState(1) == "同意");

            table[3].Send(110, "OK");
            Harness.RunUntil(() => VoteState(2) == "同意" || !vote.activeSelf);
            Assert.True(vote.activeSelf);
            Assert.Equal("Opened", PlayerPrefs.GetString("CurGameState"));
        }
        finally
        {
            GamePlayScene.Leave(table);
        }
    }

    // The round result as the socket would hand it over (the stand-in server scores no shots):
    // every seat's rows, then edit.
    static void Result(System.Action<RoundInfo> edit)
    {
        RoundInfo result = JsonUnity.JsonUnityDecode<RoundInfo>(PlayerPrefs.GetString("RoomAllData"));
        result.reqID = 103;
        foreach (ActivePlayer player in result.playtable.playerList)
        {
            player.layerCardList = new List<LayerCard> { Row(0, 3), Row(3, 5), Row(8, 5) };
        }
        edit(result);
        GamePlayScene.cards.ReceiveMsg = JsonUnity.JsonUnityEncode(result) + "<!--ENDSOCKET-->";
        GamePlayScene.cards.bReceiveSocket = true;
    }

    static string VoteState(int slot)
    {
        return GamePlayScene.cards.AgreePanelInfos[slot].transform.Find("CurUserState").GetComponent<UILabel>().text;
    }

    static UILabel Bubble(int seat)
    {
        return GamePlayScene.seats[seat].transform.Find("lblMyMessage").GetComponent<UILabel>();
    }

    static UISprite Emoticon(int seat)
    {
        return GamePlayScene.seats[seat].transform.Find("EmoticSprite").GetComponent<UISprite>();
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
}
