// The lobby's jobs (jobs.md J8-J11, J29-J36, J42), each from the script method the user's action
// reaches, through the start's Main scene with the dialog objects its scripts bind (LobbyScene)
// and the stand-in server.
using System;
using System.Collections;
using System.Linq;
using cn.sharesdk.unity3d;
using poker.Core.Packet;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : IDisposable
{
    // The next test, of any class, starts without this one's socket closing under it.
    public void Dispose()
    {
        Harness.CloseSocket();
    }

    static string Pref(string key)
    {
        return PlayerPrefs.GetString(key, "None");
    }

    static string Login(string prefix)
    {
        string nick = Harness.NewNick(prefix);
        LobbyScene.LoginAs(nick);
        return nick;
    }

    // A login with a bonus on top of the start's diamonds; the create button (105 CHECK) opens the dialog.
    static GameObject OpenCreateDialog(string prefix, int bonus)
    {
        string nick = Login(prefix);
        GameObject dlg = LobbyScene.CreateDialog();
        Harness.Server.GiveBonus(nick, bonus);
        Harness.RunUntil(() => Scenes.main.ItemLabel.text == (Harness.Server.StartItems + bonus).ToString());
        Scenes.main.Getting_MyCreatedRoom_State();
        Harness.RunUntil(() => dlg.activeSelf);
        Harness.Frames(1);
        return dlg;
    }

    static RoundInfo Room()
    {
        return JsonUnity.JsonUnityDecode<RoundInfo>(Pref("RoomAllData"));
    }

    // J8: the lobby shows the login's nickname, user ID, diamonds and face, no agent badge; the
    // server's notice (123) and a bonus total (114) show up.
    [Fact]
    public void LobbyHomeShowsTheLoginAndTheServersNoticeAndBonus()
    {
        GameServer server = Harness.Server;
        string nick = Login("Home");
        Main main = Scenes.main;
        Assert.Equal(nick, main.nickNameLabel.text);
        Assert.Matches(@"^1\d\d\d$", main.userID.text);
        Assert.Equal(server.StartItems.ToString(), main.ItemLabel.text);
        Assert.Equal("USER_FACE_IMAGE_" + Pref("CurPlayerImageNumber"), main.UserIcon.sprite2D.name);
        Assert.False(main.Background_Agent.activeSelf);

        string notice = server.Notice;
        server.SendNotice("Closed at 2am " + nick);
        server.Notice = notice;
        Harness.RunUntil(() => main.NoticeLabel.text == "Closed at 2am " + nick);
        server.GiveBonus(nick, 7);
        Harness.RunUntil(() => main.ItemLabel.text == (server.StartItems + 7).ToString());
    }

    // J9: 105 CHECK opens the create dialog; the mode, player, round and suit toggles set the prefs and
    // the price; Create sends the room, the server makes it, the lobby takes the price off the diamonds
    // (as the server did) and opens GamePlay with the room.
    [Fact]
    public void CreateRoomSendsTheChosenRoomAndPaysItsPrice()
    {
        GameObject dlg = OpenCreateDialog("Create", 40);
        Assert.Equal("15", Scenes.main.ItemCountLabel.text);

        LobbyScene.Click(dlg, "ModePanel/ButtonSixteen", "FourPlayerPanel/Background3Man", "RoomPanel/Background20", "SuitPanel/Hearts");
        Assert.Equal("50", Scenes.main.ItemCountLabel.text);
        Assert.Equal(new[] { "5", "3", "20", "2" }, new[] { Pref("CardGameMode"), Pref("ManCount"), Pref("RoundCount"), Pref("AddMainSuit") });
        LobbyScene.Click(dlg, "BtnCreate");
        Harness.RunUntil(() => Harness.Scene == "GamePlay");

        PlayTableInfo table = Room().playtable;
        Assert.Equal(new[] { 3, 20, 5 }, new[] { table.MaxPlayer, table.roundLimit, (int)table.gameMode });
        Assert.Equal(Pref("NickName"), table.playerList[0].nickName);
        Assert.Equal(table.tableID.ToString(), Pref("RoomNumber"));
        Assert.Equal("10", Pref("UserItem"));
        Assert.Equal(table.playerList[0].item.ToString(), Pref("UserItem"));
    }

    // J9's refusals, nothing sent: a price above the diamonds shows CanNotCreatePanel; six players
    // with one suit picked show AlertSixPlayerSuit. Each panel's button closes it.
    // (The six-player taps price 5 and 6 seats, which throws until Common.roomPrices has their rows;
    // the alert is reached either way: 30 diamonds cover the 4-player price those rows will hold.)
    [Theory]
    [InlineData("CanNotCreatePanel", "FourPlayerPanel/Background4Man", "RoomPanel/Background20")]
    [InlineData("AlertSixPlayerSuit", "ModePanel/ButtonFiveSix", "FivePlayerPanel/Background6Man", "SuitPanel/Club")]
    public void CreateRoomRefuses(string panel, params string[] taps)
    {
        GameObject dlg = OpenCreateDialog("Refuse", 10);
        LobbyScene.Click(dlg, taps);
        LobbyScene.Click(dlg, "BtnCreate");

        GameObject shown = LobbyScene.Lobby.transform.Find(panel).gameObject;
        Assert.True(shown.activeSelf);
        Harness.Frames(20);
        Assert.Equal("Main", Harness.Scene);
        Assert.Equal("30", Pref("UserItem"));
        LobbyScene.Click(shown, "BtnClose");
        Assert.False(shown.activeSelf);
    }

    // J9, six players: unticking one of the two default suits drops it (the sub suit is unset again),
    // and ticking it again picks it beside the other.
    [Fact]
    public void SixPlayerSuitsFollowUntickAndTickAgain()
    {
        GameObject dlg = OpenCreateDialog("Suits", 10);
        LobbyScene.Click(dlg, "ModePanel/ButtonFiveSix", "FivePlayerPanel/Background6Man", "SuitPanel/Hearts");
        Assert.Equal(new[] { "3", "-1" }, new[] { Pref("AddMainSuit"), Pref("AddSubSuit") });

        LobbyScene.Click(dlg, "SuitPanel/Hearts");
        Assert.True(dlg.transform.Find("SuitPanel").Find("Hearts").GetComponent<UIToggle>().value);
        Assert.Equal(new[] { "3", "2" }, new[] { Pref("AddMainSuit"), Pref("AddSubSuit") });
    }

    // J10: with a room of one's own, the join button's 107 CHECK shows AlertForJoinPanel (J11's other
    // branch) instead of the keypad; 105 CHECK answers the room's number, and the lobby rejoins it (107)
    // and opens GamePlay as its creator.
    [Fact]
    public void BackToMyRoomRejoinsItAsCreator()
    {
        string nick = Harness.NewNick("Back");
        int number;
        using (RawClient before = new RawClient(nick))
        {
            number = LobbyScene.CreateRoom(before, 2, 10);
        }
        LobbyScene.LoginAs(nick);
        Scenes.main.Getting_MyCreatedRoom_State_Join();
        Harness.RunUntil(() => Scenes.main.AlertForJoinPanel.activeSelf);
        Assert.False(Scenes.main.ConnectRoomObject.activeSelf);
        Scenes.main.CloseRoomExistAlertDlg();
        Assert.False(Scenes.main.AlertForJoinPanel.activeSelf);

        Scenes.main.Getting_MyCreatedRoom_State();
        Harness.RunUntil(() => Harness.Scene == "GamePlay");

        Assert.Equal(number, Room().playtable.tableID);
        Assert.Equal(number.ToString(), Pref("RoomNumber"));
        Assert.Equal("RoomCreated", Pref("CurMyCreateState"));
        Assert.Equal("False", Pref("JoinCreatedRoom"));
    }

    // J11: 107 CHECK opens the keypad; digits, Clear and Remove edit the number, the sixth digit sends
    // it (107) a second later, and the JOIN opens GamePlay in the host's room.
    [Fact]
    public void JoinRoomByItsTypedNumber()
    {
        using RawClient host = new RawClient(Harness.NewNick("Host"));
        string number = LobbyScene.CreateRoom(host, 2, 10).ToString();
        string nick = Login("Join");
        GameObject pad = LobbyScene.Keypad();
        Scenes.main.Getting_MyCreatedRoom_State_Join();
        Harness.RunUntil(() => pad.activeSelf);
        Harness.Frames(1);

        LobbyScene.Press(pad, "9#" + number.Substring(0, 2) + "7<" + number.Substring(2, 3));
        Assert.Equal(number.Substring(0, 5), string.Concat(Enumerable.Range(1, 6).Select(i => LobbyScene.Text(pad, "RoomNumber" + i))));
        LobbyScene.Press(pad, number.Substring(5));
        Assert.True(Scenes.main.WaitingPanel.activeSelf);
        Harness.RunUntil(() => Harness.Scene == "GamePlay");

        Assert.Equal(new[] { host.Nick, nick }, Room().playtable.playerList.Select(p => p.nickName));
        Assert.Equal(number, Pref("RoomNumber"));
        Assert.Equal("RoomJoined", Pref("CurMyCreateState"));
        Assert.Equal("2", Pref("ManCount"));
    }

    // J11's failure: a number with no room shows ConnectToRoomFailed and drops the waiting panel; its
    // close (ConnectRoomDlg.CloseConnectDlg) hides it and leaves the keypad blank.
    [Fact]
    public void JoinUnknownRoomShowsTheFailure()
    {
        Login("NoRoom");
        GameObject pad = LobbyScene.Keypad();
        Scenes.main.Getting_MyCreatedRoom_State_Join();
        Harness.RunUntil(() => pad.activeSelf);
        Harness.Frames(1);
        LobbyScene.Press(pad, "000000");
        GameObject failed = Scenes.main.ConnectToRoomFailed;
        Harness.RunUntil(() => failed.activeSelf);
        Assert.False(Scenes.main.WaitingPanel.activeSelf);

        LobbyScene.Click(failed, "BtnClose");
        Assert.False(failed.activeSelf);
        Assert.All(Enumerable.Range(1, 6), i => Assert.Equal("", LobbyScene.Text(pad, "RoomNumber" + i)));
        Assert.Equal("Main", Harness.Scene);
    }

    // J30: without an agent password the shop button opens the password keypad; six digits and OK send
    // 119. An agent's password shows ShoppingPassTruePanel with the password and the agent's name and
    // the agent badge; its close opens the shop, and the shop button then goes straight to the shop.
    [Fact]
    public void ShopAcceptsAnAgentsPassword()
    {
        Login("Agent");
        GameObject gate = LobbyScene.Shop();
        LobbyScene.Click(LobbyScene.Lobby, "BtnShop");
        Assert.True(gate.activeSelf);
        LobbyScene.Press(gate, Harness.AgentPassword.Insert(3, "9<") + "#");
        GameObject found = Scenes.main.ShoppingPassTruePanel.gameObject;
        Harness.RunUntil(() => found.activeSelf);

        Assert.False(gate.activeSelf);
        Assert.Equal(Harness.AgentPassword, LobbyScene.Text(found, "Password"));
        Assert.Equal(Harness.AgentName, LobbyScene.Text(found, "AgentNameLabel"));
        Assert.True(Scenes.main.Background_Agent.activeSelf);
        GameObject shop = LobbyScene.Lobby.transform.Find("ShopPanel").gameObject;
        LobbyScene.Click(found, "BtnClose");
        Assert.True(shop.activeSelf);
        Assert.False(found.activeSelf);

        shop.SetActive(false);
        LobbyScene.Click(LobbyScene.Lobby, "BtnShop");
        Assert.True(shop.activeSelf);
        Assert.False(gate.activeSelf);
    }

    // J30: a password no agent has shows ShoppingPassFalsePanel and is forgotten.
    [Fact]
    public void ShopRefusesAnUnknownPassword()
    {
        Login("NoAgent");
        GameObject gate = LobbyScene.Shop();
        LobbyScene.Click(LobbyScene.Lobby, "BtnShop");
        LobbyScene.Press(gate, "654321#");
        Harness.RunUntil(() => Scenes.main.ShoppingPassFalsePanel.gameObject.activeSelf);

        Assert.Equal("None", Pref("password"));
        Assert.False(Scenes.main.Background_Agent.activeSelf);
        Assert.All(Enumerable.Range(1, 6), i => Assert.Equal("", LobbyScene.Text(gate, "Password" + i)));
    }

    // J31: an item's buy button goes to WeChat Pay, which off Android answers unpaid: nothing is bought.
    // The native callback (here the test's SendMessage, after the prefs the paid path writes) adds the
    // bought diamonds only for errCode 0, and reports the payment to the server (117).
    [Fact]
    public void BuyDiamondsWithWeChatPay()
    {
        string nick = Login("Pay");
        LobbyScene.Shop();
        GameObject shop = LobbyScene.Lobby.transform.Find("ShopPanel").gameObject;
        shop.SetActive(true);
        LobbyScene.Click(shop, "Item12");
        Assert.Equal("0", Pref("BuyMoney"));
        Assert.Equal("None", Pref("BuyJewellCount"));
        Assert.Equal("20", Scenes.main.ItemLabel.text);

        GameObject pay = LobbyScene.Lobby.transform.Find("PayReturn").gameObject;
        PlayerPrefs.SetString("BuyMoney", "12");
        PlayerPrefs.SetString("BuyJewellCount", "30");
        pay.SendMessage("CallBackFromAndroid", "-2");
        Assert.Equal("20", Pref("UserItem"));
        LobbyScene.ServerLogs("recv " + nick + " 117 None 12", () => pay.SendMessage("CallBackFromAndroid", "0"));
        Assert.Equal("50", Pref("UserItem"));
        Assert.Equal("50", Scenes.main.ItemLabel.text);
    }

    // J32: the free-diamond button opens the confirmation, whose button adds 20 diamonds.
    [Fact]
    public void FreeDiamondsAddTwenty()
    {
        Login("Free");
        GettingItemConfirm confirm = LobbyScene.Dialog<GettingItemConfirm>("GettingItemConfirmPanel");
        confirm.UserItemLabel = Scenes.main.ItemLabel;
        Scenes.Button(Scenes.Child(confirm.gameObject, "BtnConfirm"), confirm, "ConfirmButton");
        NoPayPanel noPay = LobbyScene.Dialog<NoPayPanel>("NoPayPanel");
        noPay.confirmGettingPanel = confirm.gameObject;
        Scenes.Button(Scenes.Child(noPay.gameObject, "BtnGetItem"), noPay, "GettingItemButton");
        noPay.gameObject.SetActive(true);

        LobbyScene.Click(noPay.gameObject, "BtnGetItem");
        Assert.False(noPay.gameObject.activeSelf);
        LobbyScene.Click(confirm.gameObject, "BtnConfirm");
        Assert.False(confirm.gameObject.activeSelf);
        Assert.Equal("40", Pref("UserItem"));
        Assert.Equal("40", Scenes.main.ItemLabel.text);
    }

    // J33: the score dialog asks for the score table (122); Main stores the reply and the dialog builds
    // the ScoreTable with one row per finished game: room, date, the players' names and scores.
    [Fact]
    public void ScoreTableListsFinishedGames()
    {
        string nick = Harness.NewNick("Score");
        int number;
        using (RawClient me = new RawClient(nick))
        using (RawClient other = new RawClient(Harness.NewNick("Rival")))
        {
            number = LobbyScene.PlayOneRound(me, other);
            LobbyScene.LoginAs(nick);
            ScoreDlg dlg = LobbyScene.Dialog<ScoreDlg>("ScorePanel");
            Scenes.Child(dlg.gameObject, "SlideBar").AddComponent<UIScrollBar>();
            dlg.ShowDlg();
            Harness.RunUntil(() => dlg.transform.Find("ScoreTable") != null);

            Transform table = dlg.transform.Find("ScoreTable");
            UILabel[] labels = table.GetComponentsInChildren<UILabel>();
            Assert.Single(labels.Where(l => l.name == "RoomIndex"));
            string Row(string name) => labels.First(l => l.name == name).text;
            Assert.Equal("1", Row("RoomIndex"));
            Assert.Equal(number + "号房间", Row("RoomNumber"));
            Assert.StartsWith("对战时间 : ", Row("DateTime"));
            Assert.Equal(new[] { nick, other.Nick, "0", "0" }, new[] { Row("Name1"), Row("Name2"), Row("Score1"), Row("Score2") });
            Assert.DoesNotContain(labels, l => l.name == "Name3" || l.name == "Score4");
            Assert.Same(dlg.transform.Find("SlideBar").GetComponent<UIScrollBar>(), table.GetComponent<UIScrollView>().verticalScrollBar);
        }
    }

    // J34: the report form counts the content's characters; "my feedback" lists the questions, a
    // question's detail button opens the detail, and back returns to a fresh list, then to the form.
    [Fact]
    public void FeedbackCountsCharactersAndListsQuestions()
    {
        Login("Report");
        ReportMain report = LobbyScene.Dialog<ReportMain>("ReportProblemPanel", "lblCurWords");
        GameObject canvas = Scenes.Child(report.gameObject, "Canvas");
        Scenes.Child(canvas, "TitleInputField").AddComponent<InputField>();
        InputField content = Scenes.Child(canvas, "ContentInputField").AddComponent<InputField>();
        MyFeedBack list = LobbyScene.Dialog<MyFeedBack>("MyFeedBackPanel");
        Scenes.Child(list.gameObject, "SlideBar").AddComponent<UIScrollBar>();
        FeedBackDetail detail = LobbyScene.Dialog<FeedBackDetail>("FeedBackDetailPanel");

        report.ShowDlg();
        Harness.Frames(1);
        content.text = "牌发错了 twice";
        Assert.Equal("10", LobbyScene.Text(report.gameObject, "lblCurWords"));
        report.ProblemReportButtonTapped();
        report.MyFeedBackButtonTapped();
        Assert.False(report.gameObject.activeSelf);
        Harness.Frames(2);
        Transform table = list.transform.Find("FeedBackTable");
        UIButton[] questions = table.GetComponentsInChildren<UIButton>();
        Assert.Equal(8, questions.Length);
        Assert.Equal("我的提问", LobbyScene.Text(questions[0].transform.parent.gameObject, "Title"));

        questions[0].SendMessage("OnClick");
        Harness.Frames(1);
        Assert.True(detail.gameObject.activeSelf);
        Assert.False(list.gameObject.activeSelf);
        detail.BackToFeedBackList();
        Harness.Frames(2);
        Assert.Equal(8, list.transform.Find("FeedBackTable").GetComponentsInChildren<UIButton>().Length);
        list.BackToReportMain();
        Assert.True(report.gameObject.activeSelf);
        Assert.False(list.gameObject.activeSelf);
    }

    // J35: sharing the app goes to WeChat as a web page, and to Moments through the share editor.
    [Fact]
    public void ShareTheAppToWeChatAndMoments()
    {
        Login("Share");
        ShareDlg share = LobbyScene.Dialog<ShareDlg>("SharePanel");
        share.ShareGood();
        Hashtable sent = BaseGame.ssdk.lastShareContent.GetShareParams();
        Assert.Equal(PlatformType.WeChat, BaseGame.ssdk.lastSharePlatform);
        Assert.Equal(new object[] { "闽南十三水", "http://www.cardgame.example", 4 }, new[] { sent["title"], sent["url"], sent["type"] });
        share.SharePengyou();
        sent = BaseGame.ssdk.lastShareContent.GetShareParams();
        Assert.Equal(PlatformType.WeChatMoments, BaseGame.ssdk.lastSharePlatform);
        Assert.Equal(new object[] { "闽南十三水", "http://www.cardgame.example/13card/img/13card.jpg", 2 }, new[] { sent["text"], sent["imageUrl"], sent["type"] });
    }

    // J29: the sound dialog shows the stored settings, its toggles store them and stop or start the
    // background music; log out tells the server (97), forgets the nickname and goes to Login.
    [Fact]
    public void SoundSetupTogglesMusicAndLogOutReturnsToLogin()
    {
        string nick = Login("Sound");
        AudioSource music = GameObject.Find("BackgroundPanel").GetComponent<AudioSource>();
        music.clip = AudioClip.Create("bgm", 100, 1, 100, false);
        music.loop = true;
        SoundSetupDlg dlg = LobbyScene.Dialog<SoundSetupDlg>("SoundSetupPanel");
        foreach (string name in new[] { "EffectMusic", "EffectMusicUnchecked", "BackMusic", "BackMusicUnchecked" })
        {
            Scenes.Child(dlg.gameObject, name).AddComponent<UISprite>();
        }
        UISprite Sprite(string name) => dlg.transform.Find(name).GetComponent<UISprite>();
        PlayerPrefs.SetString("effectmusic", "on");
        PlayerPrefs.SetString("backmusic", "off");
        dlg.ShowDlg();
        Harness.Frames(1);
        Assert.Equal(new[] { true, false, false, true }, new[] { Sprite("EffectMusic").enabled, Sprite("EffectMusicUnchecked").enabled, Sprite("BackMusic").enabled, Sprite("BackMusicUnchecked").enabled });

        dlg.TouchBackMusicUnChecked();
        Assert.True(music.isPlaying);
        Assert.True(Sprite("BackMusic").enabled);
        dlg.TouchBackMusicChecked();
        Assert.False(music.isPlaying);
        dlg.TouchEffectMusicChecked();
        Assert.Equal(new[] { "off", "off" }, new[] { Pref("effectmusic"), Pref("backmusic") });
        Assert.True(Sprite("EffectMusicUnchecked").enabled);

        LobbyScene.ServerLogs("recv " + nick + " 97 ", () => dlg.LogOutButtonTapped());
        Harness.RunUntil(() => Harness.Scene == "Login");
        Assert.Equal(new[] { "True", "None" }, new[] { Pref("WeChatLogOut"), Pref("NickName") });
    }

    // J36: the profile popup shows the login's name, user ID and the IP the server saw.
    [Fact]
    public void ProfilePopupShowsNameIdAndIp()
    {
        string nick = Login("Profile");
        UserInfoDlg dlg = LobbyScene.Dialog<UserInfoDlg>("UserInfoPanel", "UserName", "UserID", "UserIP");
        dlg.UserTempIcon = Scenes.Child(dlg.gameObject, "UserTempIcon").AddComponent<UI2DSprite>();
        dlg.UserWeChatIcon = Scenes.Child(dlg.gameObject, "UserWeChatIcon").AddComponent<UITexture>();
        dlg.ShowDlg();
        Harness.Frames(1);
        Assert.Equal(nick, LobbyScene.Text(dlg.gameObject, "UserName"));
        Assert.Equal(Scenes.main.userID.text, LobbyScene.Text(dlg.gameObject, "UserID"));
        Assert.Matches(@"^127\.\d+\.\d+\.\d+$", LobbyScene.Text(dlg.gameObject, "UserIP"));
    }

    // J42: the help, message and payment dialogs open from a button (BaseGame.ShowDlg), replaying their
    // two tweens from the start, and close (CloseDlg).
    [Fact]
    public void InfoDialogsShowAndClose()
    {
        Login("Info");
        foreach (BaseGame dlg in new BaseGame[] { LobbyScene.Dialog<HelpDlg>("HelpPanel"), LobbyScene.Dialog<MessageDlg>("MessagePanel"), LobbyScene.Dialog<PaymentDlg>("PaymentPanel") })
        {
            TweenScale scale = dlg.gameObject.AddComponent<TweenScale>();
            TweenPosition move = dlg.gameObject.AddComponent<TweenPosition>();
            scale.enabled = move.enabled = false;
            GameObject open = Scenes.Child(LobbyScene.Lobby, "Open" + dlg.name);
            Scenes.Button(open, dlg, "ShowDlg");
            Scenes.Button(Scenes.Child(dlg.gameObject, "btnClose"), dlg, "CloseDlg");

            open.SendMessage("OnClick");
            Assert.True(dlg.gameObject.activeSelf);
            Assert.True(scale.enabled && move.enabled);
            LobbyScene.Click(dlg.gameObject, "btnClose");
            Assert.False(dlg.gameObject.activeSelf);
            Assert.False(scale.enabled || move.enabled);
        }
    }
}
