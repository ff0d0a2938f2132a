// The lobby's dialogs, added to the start's Main scene (example/Scenes.cs) once it has loaded, each
// where the scripts' inspector fields and Find calls look for it; the prefabs the score and feedback
// lists load; the GamePlay scene, where the lobby's jobs end; raw clients that make and finish
// rooms; and a tap on the server's log for packets that get no answer.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using poker.Core.Packet;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class LobbyScene
{
    static bool placed;

    public static GameObject Lobby
    {
        get { return Scenes.main.gameObject; }
    }

    // The lists' prefabs and the GamePlay scene, placed once.
    public static void Place()
    {
        if (placed)
        {
            return;
        }
        placed = true;
        GamePlayScene.Register();

        GameObject scoreTable = Host.Prefab("Prefabs/ScoreTable");
        scoreTable.AddComponent<UIScrollView>();
        scoreTable.AddComponent<ScoreField>();
        Labels(Host.Prefab("Prefabs/ScoreSprite"), "RoomIndex", "RoomNumber", "DateTime",
            "Name1", "Name2", "Name3", "Name4", "Score1", "Score2", "Score3", "Score4");

        GameObject feedBackTable = Host.Prefab("Prefabs/FeedBackTable");
        feedBackTable.AddComponent<UIScrollView>();
        feedBackTable.AddComponent<FeedBackField>();
        GameObject question = Host.Prefab("Prefabs/MyFeedBackSprite");
        Labels(question, "Title", "Content", "Status");
        Scenes.Child(question, "FeedBackDetail").AddComponent<UIButton>();
    }

    public static void LoginAs(string nick)
    {
        Place();
        Harness.LoginAs(nick);
    }

    // A hidden lobby panel with the dialog script and the named labels.
    public static T Dialog<T>(string name, params string[] labels) where T : Component
    {
        GameObject panel = Scenes.Hidden(Lobby, name);
        panel.AddComponent<UIPanel>();
        Labels(panel, labels);
        return panel.AddComponent<T>();
    }

    static void Labels(GameObject parent, params string[] names)
    {
        foreach (string name in names)
        {
            Scenes.Label(parent, name);
        }
    }

    // The create dialog (Main.CreateRoomOjbect) with the price label JewelCount in it, the round, player,
    // suit and mode toggles, the Create button, and the two refusal panels beside it with close buttons.
    // SuitPanel comes before the mode tabs so that ManageSuit starts before the first tab hides it.
    public static GameObject CreateDialog()
    {
        Main main = Scenes.main;
        GameObject dlg = main.CreateRoomOjbect;
        CreatRoomDlg create = dlg.AddComponent<CreatRoomDlg>();
        create.ItemCountLabel = main.ItemCountLabel;
        create.MyItemCount = main.MyItemCount;
        main.ItemCountLabel.transform.parent = dlg.transform;

        GameObject rooms = Scenes.Child(dlg, "RoomPanel");
        Toggles(rooms, rooms.AddComponent<ManageRoom>(), 2, "Background10", "Background20", "Background30");
        GameObject four = Scenes.Child(dlg, "FourPlayerPanel");
        ManagePlayer fourPlayers = four.AddComponent<ManagePlayer>();
        fourPlayers.PlayerCount = 2;
        Toggles(four, fourPlayers, 3, "Background2Man", "Background3Man", "Background4Man");
        GameObject five = Scenes.Hidden(dlg, "FivePlayerPanel");
        ManagePlayer fivePlayers = five.AddComponent<ManagePlayer>();
        fivePlayers.PlayerCount = 5;
        Toggles(five, fivePlayers, 4, "Background5Man", "Background6Man");
        GameObject suits = Scenes.Child(dlg, "SuitPanel");
        Toggles(suits, suits.AddComponent<ManageSuit>(), 5, "Spades", "Hearts", "Club", "Diamond");

        GameObject modes = Scenes.Child(dlg, "ModePanel");
        CardGameModeProc mode = modes.AddComponent<CardGameModeProc>();
        mode.roomPanelObject = rooms;
        mode.fourPlayerPanelObject = four;
        mode.fivePlayerPanelObect = five;
        mode.suitPanelObject = suits;
        mode.sprNotReady = Scenes.Child(modes, "sprNotReady");
        mode.sprItemCount = Scenes.Child(modes, "sprItemCount");
        mode.sprNotice = Scenes.Child(modes, "sprNotice");
        mode.sprCreateButton = Scenes.Child(modes, "sprCreateButton");
        Toggles(modes, mode, 1, "ButtonNormal", "ButtonSixteen", "ButtonFiveSix");
        Scenes.Button(Scenes.Child(dlg, "BtnCreate"), create, "ShowGamePlayScene");

        GameObject cannot = Scenes.Hidden(Lobby, "CanNotCreatePanel");
        cannot.AddComponent<UIPanel>();
        Scenes.Button(Scenes.Child(cannot, "BtnClose"), cannot.AddComponent<CanNotCreate>(), "CloseCanNotCreateDlg");
        Scenes.Button(Scenes.Child(main.AlertSixPlayerSuitPanel, "BtnClose"), main, "CloseSixPlayerAlertDlg");
        return dlg;
    }

    // One group of toggles, the first on, each telling the target's OnToggleHandler.
    static void Toggles(GameObject parent, MonoBehaviour target, int group, params string[] names)
    {
        for (int i = 0; i < names.Length; i++)
        {
            UIToggle toggle = Scenes.Child(parent, names[i]).AddComponent<UIToggle>();
            toggle.group = group;
            toggle.startsActive = i == 0;
            toggle.onChange.Add(new EventDelegate(target, "OnToggleHandler"));
        }
    }

    // The room keypad (Main.ConnectRoomObject): RoomNumber1..6 and keys Key0..Key11 (10 Clear, 11
    // Remove); the failure panel (Main.ConnectToRoomFailed) with its close button.
    public static GameObject Keypad()
    {
        Main main = Scenes.main;
        GameObject pad = main.ConnectRoomObject;
        pad.AddComponent<ConnectRoomDlg>();
        for (int i = 1; i <= 6; i++)
        {
            Scenes.Label(pad, "RoomNumber" + i);
        }
        for (int n = 0; n < 12; n++)
        {
            GameObject key = Scenes.Child(pad, "Key" + n);
            key.AddComponent<UIButton>();
            DialRoomNumber dial = key.AddComponent<DialRoomNumber>();
            dial.numIndex = n;
            dial.WaitingPanel = main.WaitingPanel;
        }
        Scenes.Button(Scenes.Child(main.ConnectToRoomFailed, "BtnClose"), main.ConnectToRoomFailed.AddComponent<ConnectRoomDlg>(), "CloseConnectDlg");
        return pad;
    }

    // The shop: the lobby's BtnShop, the password keypad (Main.ShoppingDlgPanel: Password1..6, keys
    // Key0..Key11, 10 OK, 11 Remove), the found panel's close button, ShopPanel with one item to buy
    // (price 12, 30 diamonds) and PayReturn, the pay callback's receiver.
    public static GameObject Shop()
    {
        Main main = Scenes.main;
        GameObject gate = main.ShoppingDlgPanel.gameObject;
        Scenes.Button(Scenes.Child(Lobby, "BtnShop"), gate.AddComponent<ShoppingDlg>(), "ShowDlgWithCurState");
        for (int i = 1; i <= 6; i++)
        {
            Scenes.Label(gate, "Password" + i);
        }
        for (int n = 0; n < 12; n++)
        {
            GameObject key = Scenes.Child(gate, "Key" + n);
            key.AddComponent<UIButton>();
            key.AddComponent<DialNum>().numIndex = n;
        }
        GameObject found = main.ShoppingPassTruePanel.gameObject;
        Scenes.Button(Scenes.Child(found, "BtnClose"), found.AddComponent<PasswordCorrectDlg>(), "TouchClose");

        GameObject shop = Scenes.Hidden(Lobby, "ShopPanel");
        shop.AddComponent<UIPanel>();
        GameObject item = Scenes.Child(shop, "Item12");
        Scenes.Label(item, "Money").text = "12";
        Scenes.Label(item, "Count").text = "30";
        Scenes.Button(item, item.AddComponent<ShoppingDlg>(), "GotoWeChatPay");
        Scenes.Child(Lobby, "PayReturn").AddComponent<PayReturn>().ItemCount = main.ItemLabel;
        return gate;
    }

    // Clicks keys of a keypad in turn: a digit, '#' for key 10, '<' for key 11.
    public static void Press(GameObject pad, string keys)
    {
        foreach (char k in keys)
        {
            int n = k == '#' ? 10 : k == '<' ? 11 : k - '0';
            pad.transform.Find("Key" + n).gameObject.SendMessage("OnClick");
        }
    }

    // Clicks the objects at these paths under root, a frame apart, as a user's taps are.
    public static void Click(GameObject root, params string[] paths)
    {
        foreach (string path in paths)
        {
            Transform t = root.transform;
            foreach (string name in path.Split('/'))
            {
                t = t.Find(name);
            }
            t.gameObject.SendMessage("OnClick");
            Harness.Frames(1);
        }
    }

    public static string Text(GameObject parent, string name)
    {
        return parent.transform.Find(name).GetComponent<UILabel>().text;
    }

    // A raw client's room (normal mode, no added suit); its number.
    public static int CreateRoom(RawClient creator, int seats, int rounds)
    {
        NewRoomInfo room = new NewRoomInfo();
        room.reqID = 105;
        room.peopleCount = seats;
        room.RoundCount = rounds;
        creator.Send(room);
        return creator.Receive<RoundInfo>(105).playtable.tableID;
    }

    // Two raw clients play a whole one-round game (the stand-in server takes any round count from 1),
    // so that the server logs it as finished; the room's number.
    public static int PlayOneRound(RawClient a, RawClient b)
    {
        string number = CreateRoom(a, 2, 1).ToString();
        b.Send(107, number, "0");
        b.Receive(107);
        RawClient[] both = { a, b };
        foreach (RawClient c in both)
        {
            c.Send(108, number);
        }
        foreach (RawClient c in both)
        {
            c.Receive(106);
            c.Send(100, number);
        }
        foreach (RawClient c in both)
        {
            MyCardInfo cards = c.Receive<MyCardInfo>(101);
            HandCardInfo hand = new HandCardInfo();
            hand.reqID = 102;
            foreach (int[] row in new int[][] { new[] { 0, 3 }, new[] { 3, 5 }, new[] { 8, 5 } })
            {
                LayerCard layer = new LayerCard();
                layer.CardList = cards.cardList.GetRange(row[0], row[1]);
                hand.potCardList.Add(layer);
            }
            c.Send(hand);
        }
        foreach (RawClient c in both)
        {
            c.Receive(104);
        }
        return int.Parse(number);
    }

    // Runs act with the server's log tapped, until the server has logged a line holding text.
    public static void ServerLogs(string text, Action act)
    {
        GameServer server = Harness.Server;
        TextWriter before = server.Log;
        Tap tap = new Tap();
        server.Log = tap;
        try
        {
            act();
            Harness.RunUntil(() => tap.Holds(text));
        }
        finally
        {
            server.Log = before;
        }
    }

    class Tap : StringWriter
    {
        public override void WriteLine(string value)
        {
            lock (this)
            {
                base.WriteLine(value);
            }
        }

        public bool Holds(string text)
        {
            lock (this)
            {
                return ToString().Contains(text);
            }
        }
    }
}
