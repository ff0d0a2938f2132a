// The table jobs of the GamePlay scene, run from their starts against the stand-in server, with the
// other seats played by RawClients.
using System.Collections;
using System.IO;
using System.Collections.Generic;
using poker.Core.Packet;
using Poker.Core.Poker;
using UnityEngine;
using Xunit;

public class TableTests
{
    static string Name(GameObject seat)
    {
        return seat.transform.Find("UserName").GetComponent<UILabel>().text;
    }

    static bool Shown(GameObject seat, string child)
    {
        return seat.transform.Find(child).gameObject.activeSelf;
    }

    // A hand with a straight flush (hearts 2-6), four 9s and a pair of 11s; dealt sorted by rank then
    // suit it lies as Card1 = S0, Card2-6 = H2-H6, Card7-10 = the 9s, Card11-12 = the 11s, Card13 = D12.
    static readonly List<Card> Hand = GamePlayScene.Hand(9, 22, 35, 48, 15, 16, 17, 18, 19, 11, 37, 26, 51);

    static void Tap(params int[] cards)
    {
        foreach (int number in cards)
        {
            GameObject card = GamePlayScene.CardAt(number);
            card.SendMessage("OnMouseDown");
            card.SendMessage("OnClick");
        }
    }

    static void Click(UIButton button)
    {
        button.SendMessage("OnClick");
        Harness.Frames(25);
    }

    // The cards standing raised (moved up from y = -170), by number.
    static string Raised()
    {
        List<int> raised = new List<int>();
        for (int i = 1; GamePlayScene.cards.transform.Find("Card" + i) != null; i++)
        {
            if (GamePlayScene.CardAt(i).transform.localPosition.y > -155)
            {
                raised.Add(i);
            }
        }
        return string.Join(",", raised);
    }

    static string Enabled()
    {
        string flags = "";
        foreach (UIButton button in GamePlayScene.hintButtons)
        {
            flags += button.isEnabled ? "1" : "0";
        }
        return flags;
    }

    // GamePlayBackground.Start draws the new room and sends 108; the invite shares its number; the others'
    // entry (107) redraws the seats, and the room-info popup lists everyone as the server has them.
    [Fact]
    public void TheTableSeatsThePlayersShowsTheRoomAndInvites()
    {
        string nick = Harness.NewNick("Host");
        GamePlayScene.CreateRoom(nick, 2, 0);
        string room = PlayerPrefs.GetString("RoomNumber");
        GameObject[] seats = GamePlayScene.seats;
        Assert.Equal(room, GamePlayScene.roomNumberLabel.text);
        Assert.Equal("2", GamePlayScene.seatCountLabel.text);
        Assert.Equal(nick, Name(seats[0]));
        Assert.True(Shown(seats[0], "Creater"));
        Assert.False(seats[1].activeSelf);

        GamePlayScene.wechatButton.SendMessage("OnClick");
        Hashtable share = BaseGame.ssdk.lastShareContent.GetShareParams();
        Assert.Equal("闽南十三水[房号：" + room + "]", share["title"]);
        Assert.Equal("普通十三水,10局,2人,您的好友邀请您进入游戏！", share["text"]);

        RawClient[] others = GamePlayScene.Seat(1);
        try
        {
            string other = others[0].Nick;
            Assert.Equal(other, Name(seats[1]));
            Assert.Equal("0", seats[1].transform.Find("Score").GetComponent<UILabel>().text);
            Assert.False(Shown(seats[1], "Creater"));
            Assert.Equal("USER_FACE_IMAGE_1", seats[1].transform.Find("logo_sprite").GetComponent<UI2DSprite>().sprite2D.name);
            Assert.True(GamePlayScene.readyButton.gameObject.activeSelf);
            Assert.False(GamePlayScene.wechatButton.gameObject.activeSelf);

            others[0].Send(99, "");
            List<ActivePlayer> players = others[0].Receive<RoundInfo>(99).playtable.playerList;
            GamePlayScene.roomInfo.ShowDlg();
            Harness.Frames(2);
            UIPanel[] panels = GamePlayScene.roomInfo.roomInfo_PlayersPanel;
            Assert.Equal(room, GamePlayScene.roomInfo.lblRoomNumber.text);
            for (int i = 0; i < 2; i++)
            {
                Transform panel = panels[i].transform;
                Assert.Equal(players[i].nickName, panel.Find("UserName").GetComponent<UILabel>().text);
                Assert.Equal(players[i].playerId.ToString(), panel.Find("ID").GetComponent<UILabel>().text);
                Assert.Equal(players[i].joinIP, panel.Find("IP").GetComponent<UILabel>().text);
            }
            Assert.False(panels[2].gameObject.activeSelf);
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // TouchReadyButton sends 100; the others' 100 marks their seats, and the last one ready starts the deal.
    [Fact]
    public void ReadyMarksTheSeatsAndTheLastReadyStartsTheDeal()
    {
        string nick = Harness.NewNick("Ready");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2);
        try
        {
            string room = PlayerPrefs.GetString("RoomNumber");
            others[0].Send(100, room);
            Harness.RunUntil(() => Shown(GamePlayScene.seats[1], "ReadyFinished"));
            Assert.True(GamePlayScene.backToLobby.activeSelf);

            GamePlayScene.readyButton.SendMessage("OnClick");
            Assert.True(GamePlayScene.myReadyLabel.activeSelf);
            Assert.False(GamePlayScene.readyButton.gameObject.activeSelf);
            Assert.False(GamePlayScene.backToLobby.activeSelf);
            SocketPacket ready = others[0].Receive<SocketPacket>(100);
            Assert.Equal(nick, ready.reqUser);
            Assert.Equal(room, ready.reqData);
            Assert.Equal(13, others[0].Receive<MyCardInfo>(101).cardList.Count);
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // 101 deals Card1..CardN; each flip shows its face, the hand sorted by rank then suit; the last one
    // brings the arrange panel and the 222 s countdown.
    [Theory]
    [InlineData(0, 13)]
    [InlineData(5, 16)]
    public void TheDealShowsTheHandSortedAndOpensTheArrangePanel(int mode, int count)
    {
        string nick = Harness.NewNick("Deal");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2, mode);
        try
        {
            GamePlayScene.Deal(others);
            others[0].Send(99, "");
            RoundInfo table = others[0].Receive<RoundInfo>(99);
            List<int> hand = new List<int>();
            foreach (Card card in table.playtable.playerList.Find(x => x.nickName == nick).fullCardList)
            {
                hand.Add((int)card.Suit * 13 + (int)card.Number - 1);
            }
            hand.Sort((a, b) => a % 13 != b % 13 ? a % 13 - b % 13 : a / 13 - b / 13);

            Assert.Equal(count, hand.Count);
            for (int i = 1; i <= count; i++)
            {
                Assert.Equal("SmallCard_" + hand[i - 1], GamePlayScene.CardAt(i).GetComponent<UI2DSprite>().sprite2D.name);
            }
            Assert.Null(GamePlayScene.cards.transform.Find("Card" + (count + 1)));
            Assert.True(GamePlayScene.arrangePanel.activeSelf);
            Harness.RunUntil(() => GamePlayScene.timeLabel.text != "");
            Assert.InRange(int.Parse(GamePlayScene.timeLabel.text), 200, 221);
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // Tapped cards rise, a row area takes them (the last row fills itself), CheckThrowedCard refuses a top
    // row stronger than the middle and a middle stronger than the bottom, withdraw and cancel return
    // cards, and the throw sends the rows the server then holds.
    [Fact]
    public void TheCardsAreArrangedIntoThreeRowsCheckedAndSent()
    {
        string nick = Harness.NewNick("Rows");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2);
        try
        {
            GamePlayScene.Deal(others, Hand);
            UIButton[] rows = GamePlayScene.rowButtons;
            UIButton[] cancels = GamePlayScene.cancelButtons;
            Tap(7, 8, 9, 10, 13);
            Harness.Frames(25);
            Assert.Equal("7,8,9,10,13", Raised());
            Click(rows[2]);
            Assert.True(cancels[2].gameObject.activeSelf);

            // Top: H6 and the 11s (a pair) over a middle of nothing.
            Tap(1, 2, 3, 4, 5);
            Click(rows[1]);
            Assert.True(GamePlayScene.errorSentence.activeSelf);
            Assert.True(GamePlayScene.throwButton.gameObject.activeSelf);
            Assert.False(GamePlayScene.throwButton.isEnabled);

            Click(GamePlayScene.withdrawButton);
            Assert.Equal("", Raised());
            Assert.False(cancels[0].gameObject.activeSelf || cancels[1].gameObject.activeSelf || cancels[2].gameObject.activeSelf);
            Assert.False(GamePlayScene.errorSentence.activeSelf);
            Assert.Equal("11111111", Enabled().Substring(0, 8));

            // Middle: the straight flush over a bottom of four 9s.
            Tap(7, 8, 9, 10, 13);
            Click(rows[2]);
            Tap(2, 3, 4, 5, 6);
            Click(rows[1]);
            Assert.True(GamePlayScene.errorSentence.activeSelf);
            Assert.False(GamePlayScene.throwButton.isEnabled);

            // Top H4-H6, middle the 11s with S0, H2, H3, bottom the 9s with D12.
            Click(cancels[1]);
            Click(cancels[0]);
            Tap(1, 2, 3, 11, 12);
            Click(rows[1]);
            Assert.False(GamePlayScene.errorSentence.activeSelf);
            Assert.True(GamePlayScene.throwButton.isEnabled);

            Click(GamePlayScene.throwButton);
            Assert.False(GamePlayScene.arrangePanel.activeSelf);
            Assert.True(Shown(GamePlayScene.seats[0], "CardArrangeComplete"));
            Assert.Null(GamePlayScene.cards.transform.Find("Card1"));
            RoundInfo result = GamePlayScene.FinishRound(others, nick);
            ActivePlayer me = result.playtable.playerList.Find(x => x.nickName == nick);
            Assert.Equal(new[] { "17,18,19", "11,15,16,26,37", "9,22,35,48,51" }, GamePlayScene.Codes(me.layerCardList));
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // GetCardGroups enables the buttons the free cards allow; each tap raises that type's next combination.
    [Fact]
    public void TheHandTypeButtonsRaiseTheCombinationsOfTheFreeCards()
    {
        string nick = Harness.NewNick("Hint");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2);
        try
        {
            GamePlayScene.Deal(others, Hand);
            UIButton[] hints = GamePlayScene.hintButtons;
            Assert.Equal("111111110", Enabled());
            Assert.False(hints[8].gameObject.activeSelf);

            string[] first = { "7,8", "7,8,11,12", "7,8,9", "2,3,4,5,6", "2,3,4,5,6", "7,8,9,11,12", "7,8,9,10", "2,3,4,5,6" };
            for (int i = 0; i < 8; i++)
            {
                Click(hints[i]);
                Assert.Equal(first[i], Raised());
            }
            Click(hints[0]);
            Assert.Equal("7,9", Raised());

            // With the four 9s in the bottom row: the 11s, and the hearts' straight and flush remain.
            Click(hints[6]);
            Click(GamePlayScene.rowButtons[2]);
            Assert.Equal("100110010", Enabled());
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // In 16-card mode the ninth button (five of a kind) shows, and is enabled by five cards of one rank.
    [Fact]
    public void SixteenCardModeOffersFiveOfAKind()
    {
        string nick = Harness.NewNick("Five");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2, 5);
        try
        {
            // Card1-7 = S0, C1, H2, D3, C4, S6, H7; Card8-12 = the five 9s; then the 11s and the 12s.
            GamePlayScene.Deal(others, GamePlayScene.Hand(9, 22, 35, 48, 48, 26, 1, 15, 42, 4, 32, 20, 11, 24, 38, 51));
            Assert.True(GamePlayScene.hintButtons[8].gameObject.activeSelf);
            Assert.Equal("111101101", Enabled());
            Click(GamePlayScene.hintButtons[8]);
            Assert.Equal("8,9,10,11,12", Raised());
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // TimeCounter, 222 s after the last face showed, arranges the rows from the strongest hand types down
    // (AutoNewThrowCard) and sends them as "AutoCard".
    [Fact]
    public void WhenTheCountdownRunsOutTheRowsAreArrangedAndSent()
    {
        string nick = Harness.NewNick("Auto");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2);
        StringWriter log = new StringWriter();
        Harness.Server.Log = TextWriter.Synchronized(log);
        try
        {
            GamePlayScene.Deal(others, Hand, 223);
            Harness.RunUntil(() => !GamePlayScene.arrangePanel.activeSelf);
            Assert.True(Shown(GamePlayScene.seats[0], "CardArrangeComplete"));
            RoundInfo result = GamePlayScene.FinishRound(others, nick);
            ActivePlayer me = result.playtable.playerList.Find(x => x.nickName == nick);
            Assert.Equal(new[] { "11,37,51", "9,22,26,35,48", "15,16,17,18,19" }, GamePlayScene.Codes(me.layerCardList));
            Assert.Contains("recv " + nick + " 102 AutoCard", log.ToString());
        }
        finally
        {
            Harness.Server.Log = null;
            GamePlayScene.Leave(others);
        }
    }
}
