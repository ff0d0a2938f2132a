// The table's round jobs after the deal: special hands, the round result, the next rounds and the
// final result, closing the room and leaving, the in-game menu, chat and screenshot share, and the
// resume of an unfinished game after a dropped connection.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using poker.Core.Packet;
using Poker.Core.Poker;
using UnityEngine;
using Xunit;

public class TableRoundTests
{
    // A special hand dealt (101 with a special mode): the alert shows that hand's title; OK sends the
    // hand as dealt (sorted, 3/5/5) with "SpCard", cancel goes on to normal arranging.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ASpecialHandIsAnnouncedThenSentOrArranged(bool ok)
    {
        string nick = Harness.NewNick("Special");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2);
        try
        {
            Ready(others);
            Take(101, text =>
            {
                MyCardInfo deal = JsonUnity.JsonUnityDecode<MyCardInfo>(text);
                deal.reqData = ((int)POKERSCORE.SPECIAL_3).ToString();
                return JsonUnity.JsonUnityEncode(deal);
            });
            GameObject special = SpecialPanel();
            Harness.RunUntil(() => special.activeSelf);
            for (int i = 1; i <= 14; i++)
            {
                Assert.Equal(i == 3, special.transform.Find("SpecialCardTitle_" + i).gameObject.activeSelf);
            }
            Assert.False(GamePlayScene.arrangePanel.activeSelf);
            List<string> faces = Faces(13);

            if (!ok)
            {
                GamePlayScene.cards.Touch_SpecialCancelButton();
                Assert.False(special.activeSelf);
                Harness.RunUntil(() => GamePlayScene.arrangePanel.activeSelf);
                return;
            }
            Submit(others[0]);
            GamePlayScene.cards.Touch_SpecialOkButton();
            Assert.False(special.activeSelf);
            Assert.Equal(nick, others[0].Receive<SocketPacket>(102).reqUser);
            List<LayerCard> rows = Seat(others[0], nick).layerCardList;
            Assert.Equal(faces.GetRange(0, 3), Names(rows[0]));
            Assert.Equal(faces.GetRange(3, 5), Names(rows[1]));
            Assert.Equal(faces.GetRange(8, 5), Names(rows[2]));

            // At the result the special hand is not compared row by row: its cards flip over with
            // its title and score, and the round table marks it.
            Take(103, text =>
            {
                RoundInfo result = JsonUnity.JsonUnityDecode<RoundInfo>(text);
                ActivePlayer me = result.playtable.playerList[0];
                me.specialScoreMode = POKERSCORE.SPECIAL_3;
                me.specialScore = me.roundScore = me.playerScore = 6;
                result.playtable.playerList[1].roundScore = result.playtable.playerList[1].playerScore = -6;
                return JsonUnity.JsonUnityEncode(result);
            });
            GameObject compare = GamePlayScene.cards.CompareCardPanelList[0];
            Harness.RunUntil(() => ScoreTable().activeSelf);
            Assert.Null(GamePlayScene.cards.transform.Find("Card1"));
            Assert.True(Shown(compare, "SpecialCardTitle_3"));
            Assert.Equal("6", Text(compare, "lblSpecialScore"));
            Assert.Equal(faces.GetRange(8, 5), Row(compare, 3));
            Assert.True(Shown(ScoreTable().transform.Find("Player1_Score_Panel").gameObject, "SpecialCard"));
            Assert.False(Shown(ScoreTable().transform.Find("Player2_Score_Panel").gameObject, "SpecialCard"));
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // The round result (103) with the scores the server sent: the rows are revealed from the lowest
    // row score up, then the round table shows each seat's round and total score and its rows, and
    // the seats show the totals.
    [Fact]
    public void TheRoundResultRevealsTheRowsAndShowsTheScores()
    {
        string nick = Harness.NewNick("Result");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2);
        try
        {
            int[,] rows = { { 2, -1, 3 }, { -2, 1, -3 } };
            Ready(others);
            PlayRound(others, text =>
            {
                RoundInfo result = JsonUnity.JsonUnityDecode<RoundInfo>(text);
                for (int p = 0; p < 2; p++)
                {
                    ActivePlayer seat = result.playtable.playerList[p];
                    for (int r = 0; r < 3; r++)
                    {
                        seat.layerCardList[r].score = rows[p, r];
                        seat.roundScore += rows[p, r];
                    }
                    seat.playerScore = seat.roundScore;
                }
                return JsonUnity.JsonUnityEncode(result);
            });
            GameObject[] compare = GamePlayScene.cards.CompareCardPanelList;
            for (int r = 1; r <= 3; r++)
            {
                // The lower row score is revealed first: the other's rows 1 and 3, my row 2.
                int first = r == 2 ? 0 : 1;
                Harness.RunUntil(() => Shown(compare[first], "lblScoreSum_" + r));
                Assert.False(Shown(compare[1 - first], "lblScoreSum_" + r));
                Assert.Equal(rows[first, r - 1].ToString(), Text(compare[first], "lblScoreSum_" + r));
            }
            GameObject table = ScoreTable();
            Harness.RunUntil(() => table.activeSelf);
            string[] names = { nick, others[0].Nick };
            for (int p = 0; p < 2; p++)
            {
                GameObject line = table.transform.Find("Player" + (p + 1) + "_Score_Panel").gameObject;
                Assert.Equal(names[p], Text(line, "Label_Name"));
                Assert.Equal(p == 0 ? "4" : "-4", Text(line, "Label_ThisPlayScore"));
                Assert.Equal(p == 0 ? "4" : "-4", Text(line, "Label_AllScore"));
                Assert.Equal(p == 0 ? "4" : "-4", Text(GamePlayScene.seats[p], "Score"));
            }
            Assert.False(table.transform.Find("Player3_Score_Panel").gameObject.activeSelf);
            Assert.Equal(new[] { "SmallCard_11", "SmallCard_12", "SmallCard_25", "SmallCard_38", "SmallCard_51" }, Row(compare[0], 3));
            Assert.True(GamePlayScene.cards.ThisGameEndButton.activeSelf);
            Assert.False(GamePlayScene.cards.GameAllResultButton.activeSelf);
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // Next round until the last: "next" (Touch_ThisGameEnd) gets ready again (100), the next deal
    // moves the round counter on; after the last round's result the game is over (104) and the
    // final result lists every player's total, then back to the lobby.
    [Fact]
    public void RoundsFollowUpToTheLastThenTheFinalResultShowsTheTotals()
    {
        string nick = Harness.NewNick("Rounds");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2);
        float frameTime = Host.FrameTime;
        Host.FrameTime = 0.1f;
        try
        {
            CardArrange c = GamePlayScene.cards;
            Scenes.Button(c.GameAllResultButton, c, "Touch_ThisGameEnd");
            GameObject table = ScoreTable();
            ActivePlayer[] players = { Seat(others[0], nick), Seat(others[0], others[0].Nick) };
            Ready(others);
            for (int round = 1; round <= 10; round++)
            {
                if (round > 1)
                {
                    others[0].Send(100, PlayerPrefs.GetString("RoomNumber"));
                    Harness.RunUntil(() => GamePlayScene.ReadyMarks() == 1);
                    c.ThisGameEndButton.SendMessage("OnClick");
                    Assert.False(table.activeSelf);
                }
                PlayRound(others, round < 10 ? null : (Func<string, string>)(text =>
                {
                    RoundInfo result = JsonUnity.JsonUnityDecode<RoundInfo>(text);
                    result.playtable.playerList[0].playerScore = 7;
                    result.playtable.playerList[1].playerScore = -7;
                    return JsonUnity.JsonUnityEncode(result);
                }));
                Assert.Equal(round.ToString(), GamePlayScene.background.lblCurRoundNumber.text);
                Harness.RunUntil(() => table.activeSelf);
            }
            Harness.RunUntil(() => c.GameAllResultButton.activeSelf && PlayerPrefs.GetString("CurGameState") == "Closed");
            Assert.False(c.ThisGameEndButton.activeSelf);

            c.GameAllResultButton.SendMessage("OnClick");
            Assert.True(c.ResultPanel.gameObject.activeSelf);
            Harness.Frames(1);
            for (int p = 0; p < 2; p++)
            {
                GameObject line = c.ResultPanel.transform.Find("Player" + (p + 1) + "_AllScore_Panel").gameObject;
                Assert.Equal(players[p].nickName, Text(line, "Label_Name"));
                Assert.Equal("ID : " + players[p].playerId, Text(line, "Label_AccountID"));
                Assert.Equal(p == 0 ? "7" : "-7", Text(line, "Label_AllScore"));
                Assert.Equal("USER_FACE_IMAGE_" + players[p].figureRndNum, line.transform.Find("logo_sprite").GetComponent<UI2DSprite>().sprite2D.name);
            }
            Assert.False(c.ResultPanel.transform.Find("Player3_AllScore_Panel").gameObject.activeSelf);
            c.TouchBackToMainInResult();
            Harness.RunUntil(() => Harness.Scene == "Main" && Scenes.main.nickNameLabel.text == nick);
        }
        finally
        {
            Host.FrameTime = frameTime;
            GamePlayScene.Leave(others);
        }
    }

    // Closing the room. Before any round the creator closes at once: the others are sent away (109
    // BeforeGamePlay) and the creator gets the price back in the lobby. After a round it is a vote
    // (109 AfterGamePlay) that the others answer (110): this client votes, or it asked and hears
    // the other's answer, or nobody answers and its 90-tick counter answers OK. All agreeing ends
    // the game (104) for the final result; a refusal ends the vote.
    [Theory]
    [InlineData("before")]
    [InlineData("agree")]
    [InlineData("disagree")]
    [InlineData("asked, agreed")]
    [InlineData("asked, refused")]
    [InlineData("asked, timeout")]
    public void ClosingTheRoomAsksTheOthersOnceARoundWasPlayed(string how)
    {
        string nick = Harness.NewNick("Close");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2);
        RawClient other = others[0];
        float frameTime = Host.FrameTime;
        try
        {
            CardArrange c = GamePlayScene.cards;
            if (how == "before")
            {
                c.RoomCloseButton.SendMessage("OnClick");
                Assert.Equal(nick, other.Receive<SocketPacket>(109).reqUser);
                Harness.RunUntil(() => Harness.Scene == "Main" && Scenes.main.nickNameLabel.text == nick);
                Assert.Equal(Harness.Server.StartItems.ToString(), Scenes.main.ItemLabel.text);
                return;
            }
            Host.FrameTime = 0.1f;
            Ready(others);
            PlayRound(others);
            Harness.RunUntil(() => ScoreTable().activeSelf);
            GameObject vote = c.transform.parent.parent.Find("RoomCloseAgreeDlgPanel").gameObject;
            bool asked = how.StartsWith("asked");
            if (asked)
            {
                c.RoomCloseButton.SendMessage("OnClick");
                Assert.Equal(nick + " AfterGamePlay", Line(other.Receive<SocketPacket>(109)));
                Assert.False(c.RoomCloseOKButton.activeSelf || c.RoomCloseCancelButton.activeSelf);
            }
            else
            {
                other.Send(109, "AfterGamePlay");
                Harness.RunUntil(() => vote.activeSelf);
                Assert.True(c.RoomCloseOKButton.activeSelf && c.RoomCloseCancelButton.activeSelf);
            }
            Assert.Equal(asked ? nick : other.Nick, c.RequestSentUserLabel.text);
            Assert.Equal(asked ? other.Nick : nick, Text(c.AgreePanelInfos[0], "CurUserName"));
            Assert.Equal("未确定...", Text(c.AgreePanelInfos[0], "CurUserState"));
            Assert.False(c.AgreePanelInfos[1].activeSelf);
            Harness.RunUntil(() => c.RoomCloseTimeLabel.text == "88");

            switch (how)
            {
                case "agree":
                    c.RoomCloseOKButton.SendMessage("OnClick");
                    Assert.Equal(nick + " OK", Line(other.Receive<SocketPacket>(110)));
                    break;
                case "disagree":
                    c.RoomCloseCancelButton.SendMessage("OnClick");
                    Assert.Equal(nick + " CANCEL", Line(other.Receive<SocketPacket>(110)));
                    break;
                case "asked, agreed":
                    other.Send(110, "OK");
                    break;
                case "asked, refused":
                    other.Send(110, "CANCEL");
                    break;
                default:
                    Host.FrameTime = 1.1f;
                    break;
            }
            Harness.RunUntil(() => !vote.activeSelf);
            if (how.EndsWith("disagree") || how.EndsWith("refused"))
            {
                Assert.True(c.CloseFailedPanelObj.activeSelf);
                Assert.True(c.RoomCloseButton.GetComponent<UIButton>().isEnabled);
                Assert.Equal("Opened", PlayerPrefs.GetString("CurGameState"));
                return;
            }
            Take(104);
            Harness.Frames(1);
            Assert.Equal("Closed", PlayerPrefs.GetString("CurGameState"));
            Assert.True(c.GameAllResultButton.activeSelf);
            Assert.False(c.ThisGameEndButton.activeSelf);
        }
        finally
        {
            Host.FrameTime = frameTime;
            GamePlayScene.Leave(others);
        }
    }

    // Leaving the table: a joiner who leaves before the deal gives up the seat, which the others
    // hide; the creator who leaves keeps the seat (greyed on the others' tables) and can go back
    // to the room from the lobby.
    [Fact]
    public void LeavingTheTableHidesTheSeatOrGreysTheCreator()
    {
        string nick = Harness.NewNick("Leave");
        RawClient[] others = GamePlayScene.CreateTable(nick, 3);
        try
        {
            GameObject seat = GamePlayScene.seats[1];
            Assert.Equal(others[0].Nick, Text(seat, "UserName"));
            others[0].Send(111, "");
            Harness.RunUntil(() => !seat.activeSelf);
            Assert.Equal("New Label", Text(seat, "UserName"));
            Assert.False(GamePlayScene.background.playerInfoPanels[1].activeSelf);
            Assert.True(GamePlayScene.seats[2].activeSelf);

            GamePlayScene.backToLobby.SendMessage("OnClick");
            SocketPacket left = others[1].Receive<SocketPacket>(111);
            if (left.reqUser == others[0].Nick)
            {
                left = others[1].Receive<SocketPacket>(111);
            }
            Assert.Equal(nick + " ForceOut", Line(left));
            Harness.RunUntil(() => Harness.Scene == "Main" && Scenes.main.nickNameLabel.text == nick);
            Assert.True(Scenes.main.BackToMyRoom.activeSelf);
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // The in-game menu: its sound switches keep the settings and mute the background music at once;
    // with effects off the next deal's prompt plays muted.
    [Fact]
    public void TheMenuSwitchesTheMusicAndTheEffects()
    {
        RawClient[] others = GamePlayScene.CreateTable(Harness.NewNick("Menu"), 2);
        try
        {
            GamePlayBackground g = GamePlayScene.background;
            g.TouchMenuShow();
            Harness.Frames(1);
            GameMenuDlg menu = g.menuPanel.GetComponent<GameMenuDlg>();
            Assert.True(menu.isActiveAndEnabled);
            Assert.False(g.sprMenuShow.enabled);
            AudioSource music = g.objBackground.GetComponent<AudioSource>();

            menu.TouchBackMusicUnChecked();
            Assert.Equal("on", PlayerPrefs.GetString("backmusic"));
            Assert.False(music.mute);
            menu.TouchBackMusicChecked();
            Assert.Equal("off", PlayerPrefs.GetString("backmusic"));
            Assert.True(music.mute);
            Assert.False(menu.transform.Find("BackMusicChecked").GetComponent<UISprite>().enabled);
            Assert.True(menu.transform.Find("BackMusicUnchecked").GetComponent<UISprite>().enabled);
            menu.TouchEffectMusicChecked();
            Assert.Equal("off", PlayerPrefs.GetString("effectmusic"));
            g.TouchMenuHide();
            Assert.False(menu.gameObject.activeSelf);

            Ready(others);
            Harness.RunUntil(() => GamePlayScene.pleasePlay.activeSelf);
            Assert.True(GamePlayScene.pleasePlay.GetComponent<AudioSource>().mute);
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // Chat: a preset phrase, an emoticon or typed text goes to the others (115) and shows over my
    // seat for 5 s, 2 s or 2 s; what another player sends shows over that player's seat for 5 s
    // (text) or 2 s (emoticon).
    [Fact]
    public void ChatAndEmoticonsShowOverTheSendersSeatForAWhile()
    {
        string nick = Harness.NewNick("Chat");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2);
        try
        {
            CardArrange c = GamePlayScene.cards;
            c.Touch_Chatting();
            Assert.True(c.ChatArea.gameObject.activeSelf);
            Assert.False(c.Emotic.gameObject.activeSelf);
            string phrase = Common.SpeakSentances[0];
            c.Scrollview.transform.Find("Grid").Find("Chat1").SendMessage("OnChat");
            Assert.Equal(nick + " " + phrase, Line(others[0].Receive<SocketPacket>(115)));
            Bubble(0, "lblMyMessage", 5);
            Assert.Equal(phrase, Text(GamePlayScene.seats[0], "lblMyMessage"));

            c.ChattingPanel.GetComponent<ChattingDlg>().Touch_EmojiChatting();
            Assert.True(c.Emotic.gameObject.activeSelf);
            c.EmoticScroll.transform.Find("Grid").Find("Emo_1").SendMessage("OnEmotic");
            Assert.Equal(nick + " Emotic::1", Line(others[0].Receive<SocketPacket>(115)));
            Bubble(0, "EmoticSprite", 2);
            Assert.Equal("EE0", GamePlayScene.seats[0].transform.Find("EmoticSprite").GetComponent<UISprite>().spriteName);
            ChattingDlg dlg = c.ChattingPanel.GetComponent<ChattingDlg>();
            dlg.MessageLabel.text = "gg";
            dlg.Touch_SendMessage();
            Assert.Equal(nick + " gg", Line(others[0].Receive<SocketPacket>(115)));
            Bubble(0, "lblMyMessage", 2);

            others[0].Send(115, "Emotic::3");
            Bubble(1, "EmoticSprite", 2);
            Assert.Equal("EE2", GamePlayScene.seats[1].transform.Find("EmoticSprite").GetComponent<UISprite>().spriteName);
            others[0].Send(115, Common.SpeakSentances[2]);
            Bubble(1, "lblMyMessage", 5);
            Assert.Equal(Common.SpeakSentances[2], Text(GamePlayScene.seats[1], "lblMyMessage"));
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // Share the result: a screenshot of the screen is written as a PNG, and a second later it is
    // shared to WeChat as an image.
    [Fact]
    public void ShareTakesAScreenshotAndSharesItAsAnImage()
    {
        RawClient[] others = GamePlayScene.CreateTable(Harness.NewNick("Share"), 2);
        try
        {
            string file = Application.persistentDataPath + "/capture.png";
            System.IO.File.Delete(file);
            BaseGame.ssdk.lastShareContent = null;
            GamePlayScene.cards.Touch_ThisGameFenxi();
            Harness.Frames(1);
            byte[] png = System.IO.File.ReadAllBytes(file);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { png[0], png[1], png[2], png[3] });
            Assert.Equal(Screen.width, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
            Assert.Null(BaseGame.ssdk.lastShareContent);
            Harness.RunUntil(() => BaseGame.ssdk.lastShareContent != null);
            System.Collections.Hashtable shared = BaseGame.ssdk.lastShareContent.GetShareParams();
            Assert.Equal(file, shared["imagePath"]);
            Assert.Equal(2, shared["type"]);
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // Resume: the connection drops during a round; the client reconnects (90), asks for its game
    // (99) and reloads the table, which rebuilds the round from its RoundState. Arranging (4): the
    // same hand dealt again and the arrange panel, the other seat marked done. Arranged (5): no
    // cards, the seats marked by who has sent rows. (The restored countdown runs from this
    // device's live deal, CardStartTime; it is not asserted.)
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ADroppedConnectionResumesTheRound(bool arranged)
    {
        string nick = Harness.NewNick("Resume");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2);
        try
        {
            GamePlayScene.Deal(others, arranged ? Hand() : null);
            List<string> hand = Faces(13);
            if (arranged)
            {
                Arrange();
            }
            else
            {
                Submit(others[0]);
            }
            CardArrange before = GamePlayScene.cards;

            SocketClient._clientSocket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
            Harness.RunUntil(() => GamePlayScene.cards != before && BaseGame._socket.gameManager == GamePlayScene.cards, 20);
            Assert.Equal("True", PlayerPrefs.GetString("RestoredStatus"));
            Assert.Equal("1", GamePlayScene.background.lblCurRoundNumber.text);
            Assert.Equal(others[0].Nick, Text(GamePlayScene.seats[1], "UserName"));
            Assert.NotEqual(arranged, Shown(GamePlayScene.seats[1], "CardArrangeComplete"));
            Assert.Equal(arranged, Shown(GamePlayScene.seats[0], "CardArrangeComplete"));
            Assert.False(GamePlayScene.readyButton.gameObject.activeSelf);
            if (arranged)
            {
                Harness.Frames(100);
                Assert.Null(GamePlayScene.cards.transform.Find("Card1"));
                Assert.False(GamePlayScene.arrangePanel.activeSelf);
                return;
            }
            Harness.RunUntil(() => GamePlayScene.arrangePanel.activeSelf && GamePlayScene.cards.transform.Find("Card13") != null);
            Assert.Equal(hand, Faces(13));
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // ---- helpers ----

    // One round as it is played after everyone is ready: the deal (its hand replaced by Hand()), the
    // other's rows, then mine; result may rewrite the round result (103) before it is read.
    static void PlayRound(RawClient[] others, Func<string, string> result = null)
    {
        Take(101, text =>
        {
            MyCardInfo deal = JsonUnity.JsonUnityDecode<MyCardInfo>(text);
            deal.cardList = Hand();
            return JsonUnity.JsonUnityEncode(deal);
        });
        Harness.RunUntil(() => GamePlayScene.arrangePanel.activeSelf);
        Submit(others[0]);
        Arrange();
        if (result != null)
        {
            Take(103, result);
        }
    }

    // Everyone gets ready, the others first; the deal follows.
    static void Ready(RawClient[] others)
    {
        string room = PlayerPrefs.GetString("RoomNumber");
        foreach (RawClient other in others)
        {
            other.Send(100, room);
        }
        Harness.RunUntil(() => GamePlayScene.ReadyMarks() == others.Length);
        GamePlayScene.readyButton.SendMessage("OnClick");
    }

    // Waits for the socket to hand CardArrange a message with this reqID, which edit may rewrite
    // before any frame reads it (as the socket would have delivered it). Frames run only to handle
    // the other messages that come first, so none can read this one unseen.
    static void Take(int reqID, Func<string, string> edit = null)
    {
        CardArrange cards = GamePlayScene.cards;
        Stopwatch clock = Stopwatch.StartNew();
        while (!cards.bReceiveSocket || JsonUnity.JsonUnityDecode<SocketPacket>(cards.ReceiveMsg).reqID != reqID)
        {
            Assert.True(clock.Elapsed.TotalSeconds < 15, "no " + reqID);
            if (cards.bReceiveSocket)
            {
                Host.RunFrame();
            }
            Thread.Sleep(2);
        }
        if (edit != null)
        {
            cards.ReceiveMsg = edit(cards.ReceiveMsg);
        }
    }

    // A player's seat as the server keeps it, asked by another seat (99).
    static ActivePlayer Seat(RawClient asker, string nick)
    {
        asker.Send(99, "");
        return asker.Receive<RoundInfo>(99).playtable.playerList.Find(x => x.nickName == nick);
    }

    static GameObject ScoreTable()
    {
        return GamePlayScene.cards.transform.parent.parent.Find("ScorePanel").gameObject;
    }

    // A hand that arranges in its sorted order: 2, 3, 4 on top, a pair of eights in the middle and
    // four kings (with a queen) at the bottom.
    static List<Card> Hand()
    {
        return GamePlayScene.Hand(1, 15, 29, 7, 20, 34, 48, 10, 11, 12, 25, 38, 51);
    }

    // Arranges Hand() as a player does: taps the five highest cards and the bottom row, the next
    // five and the middle row (the top row fills itself), then throws.
    static void Arrange()
    {
        for (int row = 2; row >= 1; row--)
        {
            for (int i = row * 5 - 1; i < row * 5 + 4; i++)
            {
                GameObject card = GamePlayScene.CardAt(i);
                card.SendMessage("OnMouseDown");
                card.SendMessage("OnClick");
            }
            GamePlayScene.rowButtons[row].SendMessage("OnClick");
        }
        Assert.True(GamePlayScene.throwButton.gameObject.activeSelf);
        GamePlayScene.throwButton.SendMessage("OnClick");
    }

    // Another seat arranges the cards it was dealt as they came; returns once the table marks it
    // done (so that no other message comes with the next one).
    static void Submit(RawClient other)
    {
        List<Card> dealt = other.Receive<MyCardInfo>(101).cardList;
        HandCardInfo hand = new HandCardInfo();
        hand.reqID = 102;
        hand.reqData = PlayerPrefs.GetString("RoomNumber");
        hand.potCardList = new List<LayerCard>
        {
            new LayerCard { CardList = dealt.GetRange(0, 3) },
            new LayerCard { CardList = dealt.GetRange(3, 5) },
            new LayerCard { CardList = dealt.GetRange(8, 5) }
        };
        other.Send(hand);
        Harness.RunUntil(() => GamePlayScene.seats[1].transform.Find("CardArrangeComplete").gameObject.activeSelf);
    }

    // A bubble (message or emoticon) over a seat: it shows, and is gone after the given seconds.
    static void Bubble(int seat, string name, float seconds)
    {
        GameObject bubble = GamePlayScene.seats[seat].transform.Find(name).gameObject;
        Harness.RunUntil(() => bubble.activeSelf);
        float shown = Time.time;
        Harness.RunUntil(() => !bubble.activeSelf);
        Assert.InRange(Time.time - shown, seconds - 0.1f, seconds + 0.1f);
    }

    static string Line(SocketPacket packet)
    {
        return packet.reqUser + " " + packet.reqData;
    }

    // The faces of a compare panel's row.
    static List<string> Row(GameObject panel, int row)
    {
        List<string> faces = new List<string>();
        for (int i = 1; i <= (row == 1 ? 3 : 5); i++)
        {
            faces.Add(panel.transform.Find(row + "_" + i).GetComponent<UI2DSprite>().sprite2D.name);
        }
        return faces;
    }

    static bool Shown(GameObject parent, string name)
    {
        return parent.transform.Find(name).gameObject.activeSelf;
    }

    static string Text(GameObject parent, string name)
    {
        return parent.transform.Find(name).GetComponent<UILabel>().text;
    }

    static GameObject SpecialPanel()
    {
        return GamePlayScene.cards.transform.parent.parent.Find("SpecialPanel").gameObject;
    }

    // The faces of the dealt cards, in their order on the table.
    static List<string> Faces(int count)
    {
        List<string> faces = new List<string>();
        for (int i = 1; i <= count; i++)
        {
            faces.Add(GamePlayScene.CardAt(i).GetComponent<UI2DSprite>().sprite2D.name);
        }
        return faces;
    }

    static List<string> Names(LayerCard row)
    {
        List<string> names = new List<string>();
        foreach (Card card in row.CardList)
        {
            names.Add("SmallCard_" + ((int)card.Suit * 13 + (int)card.Number - 1));
        }
        return names;
    }
}
