// Stand-in for the game's server (plain replacement; see README): it only lets the client's code run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using poker.Core.Packet;
using Poker.Core.Poker;
using Poker.Core.Common;

// Serves the reachability page and the voice file over HTTP, the game socket (compressed JSON
// packets of the project's own classes) and the voice upload. Rooms and players live in memory and
// are keyed by nickname. Every handler runs under one lock; each client has its own send queue,
// written one message at a time, SendGapMs apart, so the client's frame reads each one alone.
public class GameServer {
    const string EndMarker = "<!--ENDSOCKET-->";

    public string Host = "127.0.0.1";
    public int GamePort = 7531;
    public int HttpPort = 80;
    public int VoicePort = 8521;
    public string Version = "1.0";
    public string Notice = "Welcome.";
    public int StartItems = 20;
    public int SendGapMs = 60;
    public Dictionary<string, string> Agents = new Dictionary<string, string>();
    public TextWriter Log;

    class Connection {
        public Socket Sock;
        public string Ip, Nick;
        public BlockingCollection<byte[]> Queue = new BlockingCollection<byte[]>();
    }

    class Player {
        public string Nick, Password = "None";
        public int Id, Items;
        public Connection Conn;
    }

    // Opened: 106 was sent (ready stage); Dealt: rounds dealt; Results: rounds scored; VoteBy: who asked to close.
    class Room {
        public PlayTableInfo Table;
        public string Creator, StartTime, VoteBy;
        public int Price, Dealt, Results;
        public bool Opened;
        public DateTime Created, VoteStart;
        public List<CardSuit> AddSuits;
    }

    readonly object gate = new object();
    readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
    readonly List<PlayLogInfo> logs = new List<PlayLogInfo>();
    readonly List<Connection> conns = new List<Connection>();
    readonly Random rnd = new Random();
    List<TcpListener> listeners = new List<TcpListener>();
    byte[] voiceFile;
    int nextUserId = 1001;
    volatile bool running;

    // Binds the three ports (0 picks a free one; the fields then hold the real ports).
    public void Start() {
        IPAddress ip = IPAddress.Parse(Host);
        running = true;
        try {
            GamePort = Listen(ip, GamePort, ServeGame);
            HttpPort = Listen(ip, HttpPort, ServeHttp);
            VoicePort = Listen(ip, VoicePort, ServeVoice);
        } catch (Exception) {
            Stop();
            throw;
        }
        Say("serving " + Host + ": game " + GamePort + ", http " + HttpPort + ", voice " + VoicePort);
    }

    // Each client sees its connection closed (a read of 0); a bare Close while the connection's
    // thread waits in Receive would reset it instead.
    public void Stop() {
        running = false;
        foreach (TcpListener l in listeners) l.Stop();
        listeners.Clear();
        lock (gate) {
            foreach (Connection c in conns) {
                c.Queue.CompleteAdding();
                try { c.Sock.Shutdown(SocketShutdown.Both); c.Sock.Close(); } catch (Exception) { }
            }
            conns.Clear();
        }
    }

    // 123: a notice to every connected client (shown in the lobby).
    public void SendNotice(string text) {
        lock (gate) {
            Notice = text;
            foreach (Connection c in conns) Send(c, Pk(123, "", text));
        }
    }

    // 114: adds items to a player and sends the new total.
    public void GiveBonus(string nick, int items) {
        lock (gate) {
            Player p;
            if (players.TryGetValue(nick, out p)) {
                p.Items += items;
                SendTo(p, Pk(114, "", p.Items.ToString()));
            }
        }
    }

    int Listen(IPAddress ip, int port, Action<Socket> serve) {
        TcpListener l = new TcpListener(ip, port);
        l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        l.Start();
        listeners.Add(l);
        Thread t = new Thread(() => {
            while (running) {
                Socket s;
                try { s = l.AcceptSocket(); } catch (Exception) { break; }
                Thread h = new Thread(() => { try { serve(s); } catch (Exception e) { Say("error: " + e.Message); } });
                h.IsBackground = true;
                h.Start();
            }
        });
        t.IsBackground = true;
        t.Start();
        return ((IPEndPoint)l.LocalEndpoint).Port;
    }

    void Say(string line) {
        TextWriter w = Log;
        if (w != null) w.WriteLine(line);
    }

    // ---- HTTP: the page InternetReconnect checks, and the last voice file ----

    void ServeHttp(Socket s) {
        using (NetworkStream ns = new NetworkStream(s, true)) {
            StringBuilder head = new StringBuilder();
            byte[] one = new byte[1];
            while (head.Length < 16384 && ns.Read(one, 0, 1) == 1) {
                head.Append((char)one[0]);
                if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n") break;
            }
            string[] first = head.ToString().Split('\r')[0].Split(' ');
            string path = first.Length > 1 ? first[1].Split('?')[0] : "/";
            int status = 404;
            string type = "text/plain";
            byte[] body = Encoding.ASCII.GetBytes("Not found");
            if (path == "/" || path == "/index.html") {
                status = 200;
                type = "text/html";
                body = Encoding.ASCII.GetBytes("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\">\n"
                    + "<html><head><title>Game server</title></head><body>Stand-in game server.</body></html>\n");
            } else if (path == "/13card/chat/voice.wav") {
                lock (gate) {
                    if (voiceFile != null) {
                        status = 200;
                        type = "audio/wav";
                        body = voiceFile;
                    }
                }
            }
            string reply = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type
                + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(reply);
            ns.Write(bytes, 0, bytes.Length);
            if (first[0] != "HEAD") ns.Write(body, 0, body.Length);
            Say("http " + first[0] + " " + path + " -> " + status);
        }
    }

    // ---- Voice upload: int32 tableID, int32 length (native byte order, as BitConverter writes), the bytes ----

    void ServeVoice(Socket s) {
        string ip = ((IPEndPoint)s.RemoteEndPoint).Address.ToString();
        byte[] head = new byte[8];
        byte[] data;
        using (NetworkStream ns = new NetworkStream(s, true)) {
            int length = ReadAll(ns, head) ? BitConverter.ToInt32(head, 4) : -1;
            if (length < 0 || length > 64 * 1024 * 1024) return;
            data = new byte[length];
            if (!ReadAll(ns, data)) return;
        }
        int tableID = BitConverter.ToInt32(head, 0);
        lock (gate) {
            voiceFile = data;
            Say("voice " + data.Length + " bytes for table " + tableID);
            Room r;
            if (!rooms.TryGetValue(tableID, out r)) return;
            // The upload names no player: the sender is left out only when its address is unique at the table.
            string from = null;
            int same = 0;
            foreach (ActivePlayer a in r.Table.playerList) {
                Player p = players[a.nickName];
                if (p.Conn != null && p.Conn.Ip == ip) {
                    from = a.nickName;
                    same++;
                }
            }
            ToTable(r, same == 1 ? from : null, Pk(116, "", tableID.ToString()));
        }
    }

    static bool ReadAll(Stream st, byte[] buf) {
        int got = 0;
        while (got < buf.Length) {
            int n = st.Read(buf, got, buf.Length - got);
            if (n <= 0) return false;
            got += n;
        }
        return true;
    }

    // ---- Game socket ----

    void ServeGame(Socket s) {
        s.NoDelay = true;
        Connection c = new Connection();
        c.Sock = s;
        c.Ip = ((IPEndPoint)s.RemoteEndPoint).Address.ToString();
        Thread sender = new Thread(() => SendLoop(c));
        sender.IsBackground = true;
        sender.Start();
        lock (gate) {
            conns.Add(c);
            Send(c, Pk(90, Version, Notice));
        }
        byte[] pending = new byte[65536];
        int have = 0;
        try {
            while (running) {
                if (have == pending.Length) Array.Resize(ref pending, pending.Length * 2);
                int n = s.Receive(pending, have, pending.Length - have, SocketFlags.None);
                if (n <= 0) break;
                have += n;
                // UnityPlugin's blob: a 4-byte little-endian length, then that many compressed bytes.
                while (have >= 4) {
                    int size = 4 + BitConverter.ToInt32(pending, 0);
                    if (size < 4 || size > 16 * 1024 * 1024) throw new InvalidDataException("not a packet");
                    if (have < size) break;
                    byte[] blob = new byte[size];
                    Array.Copy(pending, blob, size);
                    Array.Copy(pending, size, pending, 0, have - size);
                    have -= size;
                    string text = Encoding.UTF8.GetString(UnityPlugin.DecompressUnity(blob));
                    lock (gate) {
                        try { Handle(c, text); } catch (Exception e) { Say("bad packet " + text + ": " + e.Message); }
                    }
                }
            }
        } catch (Exception) { }
        lock (gate) {
            conns.Remove(c);
            c.Queue.CompleteAdding();
            Player p;
            if (c.Nick != null && players.TryGetValue(c.Nick, out p) && p.Conn == c) p.Conn = null;
        }
        try { s.Close(); } catch (Exception) { }
    }

    // The gap comes before each message, the greeting too: a receive that finds data already waiting
    // completes on the connecting thread under .NET, where SocketClient's connect wait would stall.
    void SendLoop(Connection c) {
        foreach (byte[] blob in c.Queue.GetConsumingEnumerable()) {
            Thread.Sleep(SendGapMs);
            try { c.Sock.Send(blob); } catch (Exception) { return; }
        }
    }

    // One message: the JSON of the packet's runtime type plus the end marker, compressed as one blob.
    void Send(Connection c, SocketPacket p) {
        byte[] blob = UnityPlugin.CompressUnity(Encoding.UTF8.GetBytes(JsonUnity.JsonUnityEncode(p) + EndMarker));
        if (blob.Length > 20480) Say("warning: message " + p.reqID + " is " + blob.Length + " bytes compressed");
        try {
            c.Queue.Add(blob);
            Say("send " + c.Nick + " " + p.reqID + " " + p.reqUser + " " + p.reqData);
        } catch (InvalidOperationException) { }
    }

    void SendTo(Player p, SocketPacket pk) {
        if (p.Conn != null) Send(p.Conn, pk);
    }

    static SocketPacket Pk(int id, string user, string data) {
        return new SocketPacket { reqID = id, reqUser = user, reqData = data };
    }

    // To every player seated and in the room, except one nickname.
    void ToTable(Room r, string except, SocketPacket p) {
        foreach (ActivePlayer a in r.Table.playerList) {
            if (a.isRoom && a.nickName != except) SendTo(players[a.nickName], p);
        }
    }

    // The whole room as RoundInfo; reqNickName is the recipient (a 99 makes it the client's NickName).
    RoundInfo Snapshot(Room r, int id, string user, string data, string nick) {
        int used = r.VoteBy == null ? 0 : Math.Min(90, (int)(DateTime.UtcNow - r.VoteStart).TotalSeconds);
        foreach (ActivePlayer a in r.Table.playerList) {
            a.item = players[a.nickName].Items;
            a.removeReqTime = used;
        }
        return new RoundInfo { reqID = id, reqUser = user, reqData = data, reqNickName = nick, startTime = r.StartTime, playtable = r.Table };
    }

    void SnapshotToTable(Room r, string except, int id) {
        foreach (ActivePlayer a in r.Table.playerList) {
            if (a.isRoom && a.nickName != except) SendTo(players[a.nickName], Snapshot(r, id, "", r.Table.tableID.ToString(), a.nickName));
        }
    }

    Room RoomOf(string nick, out ActivePlayer seat) {
        foreach (Room r in rooms.Values) {
            foreach (ActivePlayer a in r.Table.playerList) {
                seat = a;
                if (a.nickName == nick) return r;
            }
        }
        seat = null;
        return null;
    }

    void Handle(Connection c, string text) {
        SocketPacket sp = JsonUnity.JsonUnityDecode<SocketPacket>(text);
        Say("recv " + sp.reqNickName + " " + sp.reqID + " " + sp.reqUser + " " + sp.reqData);
        if (sp.reqID == 92) {
            Login(c, sp, text);
            return;
        }
        // Every packet carries the client's stored NickName ("None" after a logout): it (re)binds the
        // connection, so a reconnect's 90 needs no other work.
        Player me;
        if (sp.reqNickName == null || !players.TryGetValue(sp.reqNickName, out me)) {
            if (c.Nick == null || !players.TryGetValue(c.Nick, out me)) return;
        }
        me.Conn = c;
        c.Nick = me.Nick;
        string nick = me.Nick;
        ActivePlayer seat;
        Room r = RoomOf(nick, out seat);
        string num = r == null ? "" : r.Table.tableID.ToString();
        if (r == null && sp.reqID >= 100 && sp.reqID <= 115) {
            // Not at a table: only the lobby's requests get an answer.
            if (sp.reqID == 105) Send(c, sp.reqData == "CHECK" ? Pk(105, "CHECK", "") : CreateRoom(me, JsonUnity.JsonUnityDecode<NewRoomInfo>(text)));
            if (sp.reqID == 107) Send(c, sp.reqData == "CHECK" ? Pk(107, "CHECK", "") : JoinRoom(me, sp));
            return;
        }
        switch (sp.reqID) {
            case 99:
                if (r != null) Send(c, Snapshot(r, 99, "", num, nick));
                break;
            case 105:
                // CHECK, or a create while seated: the existing room, which the client then rejoins.
                Send(c, Pk(105, "CHECK", num));
                break;
            case 107:
                Send(c, sp.reqData == "CHECK" ? Pk(107, "CHECK", num) : JoinRoom(me, sp));
                break;
            case 108:
                if (!seat.isRoom) Enter(r, seat);
                break;
            case 100:
                if (!r.Opened || seat.RoundState == 4 || seat.RoundState == 5) break;
                seat.isGameReady = true;
                seat.RoundState = 3;
                seat.fullCardList.Clear();
                ToTable(r, nick, Pk(100, nick, num));
                if (Count(r, 3) == r.Table.MaxPlayer) Deal(r);
                break;
            case 102:
                if (seat.RoundState == 4) Submit(r, seat, JsonUnity.JsonUnityDecode<HandCardInfo>(text));
                break;
            case 109:
                if (sp.reqData == "AfterGamePlay") {
                    r.VoteBy = nick;
                    r.VoteStart = DateTime.UtcNow;
                    foreach (ActivePlayer a in r.Table.playerList) a.reqRoom = a == seat ? RequireRoom.REQUEST : RequireRoom.NOT_REQUEST;
                    ToTable(r, nick, Pk(109, nick, "AfterGamePlay"));
                } else {
                    // Closed before play: the others go to the lobby, the creator gets the price back.
                    ToTable(r, nick, Pk(109, nick, "BeforeGamePlay"));
                    if (r.Dealt == 0) players[r.Creator].Items += r.Price;
                    EndRoom(r, false);
                }
                break;
            case 110:
                if (r.VoteBy != null) Vote(r, seat, sp.reqData);
                break;
            case 111:
                Leave(r, seat);
                break;
            case 115:
                ToTable(r, nick, Pk(115, nick, sp.reqData ?? ""));
                break;
            case 119:
                string agent;
                me.Password = sp.reqData != null && Agents.TryGetValue(sp.reqData, out agent) ? sp.reqData : "None";
                Send(c, me.Password == "None" ? Pk(119, "", "NotFound") : Pk(119, Agents[me.Password], "Found"));
                break;
            case 122:
                PlayLogTableInfo table = new PlayLogTableInfo { reqID = 122, reqData = "" };
                foreach (PlayLogInfo log in logs) {
                    if (log.playerList.Exists(x => x.playerNickName == nick)) table.playlogtableList.Add(log);
                }
                Send(c, table);
                break;
            default:
                // 4 resume probe, 90 reconnect hello, 97 logout, 98 quit, 117 payment done: no answer.
                break;
        }
    }

    // 92: Static/Editor carry LoginInfo.nickname; Phone carries the profile JSON in reqData.
    void Login(Connection c, SocketPacket sp, string text) {
        string nick = sp.reqUser == "Phone"
            ? JsonUnity.JsonUnityDecode<WechatInfo>(string.IsNullOrEmpty(sp.reqData) ? "{}" : sp.reqData).nickname
            : JsonUnity.JsonUnityDecode<LoginInfo>(text).nickname;
        nick = nick ?? "";
        Player me;
        if (!players.TryGetValue(nick, out me)) {
            me = new Player { Nick = nick, Id = nextUserId++, Items = StartItems };
            players[nick] = me;
        }
        me.Conn = c;
        c.Nick = nick;
        Send(c, new GameUserInfo { reqID = 95, reqData = me.Password, userId = me.Id, userItem = me.Items, joinIP = c.Ip });
    }

    ActivePlayer NewSeat(Player p, int face) {
        return new ActivePlayer { nickName = p.Nick, playerId = p.Id, joinIP = p.Conn == null ? "" : p.Conn.Ip, figureurl = "",
            figureRndNum = Math.Max(0, Math.Min(198, face)), item = p.Items, RoundState = 1 };
    }

    // 105: NOITEM, or CREATE with the new room (creator first); the price is the client's
    // (BaseGame.CalcDiamondForCreate over Common.roomPrices), kept inside the table for 5 and 6 seats.
    SocketPacket CreateRoom(Player me, NewRoomInfo nr) {
        int seats = Math.Max(2, Math.Min(6, nr.peopleCount));
        int rounds = Math.Max(1, nr.RoundCount);
        int price = Common.roomPrices[Math.Min(4, seats) - 2, (int)nr.gameMode == 5 ? 1 : 0, Math.Max(1, Math.Min(3, rounds / 10)) - 1];
        if (me.Items <= 0 || me.Items < price) return Pk(105, "NOITEM", "");
        me.Items -= price;
        int number = rnd.Next(100000, 1000000);
        while (rooms.ContainsKey(number)) number = rnd.Next(100000, 1000000);
        Room r = new Room { Creator = me.Nick, Price = price, Created = DateTime.UtcNow, AddSuits = nr.addSuitList ?? new List<CardSuit>() };
        r.StartTime = r.Created.ToString("yyyy-MM-dd HH:mm:ss");
        r.Table = new PlayTableInfo { tableID = number, roundLimit = rounds, roundIndex = 1, MaxPlayer = seats, gameMode = nr.gameMode };
        r.Table.playerList.Add(NewSeat(me, nr.figureRndNum));
        rooms[number] = r;
        return Snapshot(r, 105, "CREATE", number.ToString(), me.Nick);
    }

    // 107 by number: JOIN with the room including the joiner (a member rejoins), or NoTable / Playing.
    SocketPacket JoinRoom(Player me, SocketPacket sp) {
        int number;
        Room r;
        if (!int.TryParse(sp.reqData, out number) || !rooms.TryGetValue(number, out r)) return Pk(107, "JOIN", "NoTable");
        if (!r.Table.playerList.Exists(x => x.nickName == me.Nick)) {
            ActivePlayer other;
            if (r.Table.playerList.Count >= r.Table.MaxPlayer || r.Dealt > 0 || RoomOf(me.Nick, out other) != null) return Pk(107, "JOIN", "Playing");
            int face;
            int.TryParse(sp.reqUser, out face);
            r.Table.playerList.Add(NewSeat(me, face));
        }
        return Snapshot(r, 107, "JOIN", "Join", me.Nick);
    }

    // 108: only the first entry counts (the client sends 108 after every 107). The others get the
    // room (107); once every seat has entered, everyone gets the full room and then 106.
    void Enter(Room r, ActivePlayer seat) {
        seat.isRoom = true;
        bool ready = !r.Opened && Count(r, -1) == r.Table.MaxPlayer;
        if (ready) {
            r.Opened = true;
            foreach (ActivePlayer a in r.Table.playerList) a.RoundState = 2;
        }
        SnapshotToTable(r, ready ? null : seat.nickName, 107);
        if (ready) ToTable(r, null, Pk(106, "", r.Table.tableID.ToString()));
    }

    // Seats in the room (state -1), or seats in a given RoundState.
    static int Count(Room r, int state) {
        int n = 0;
        foreach (ActivePlayer a in r.Table.playerList) {
            if (state == -1 ? a.isRoom : a.RoundState == state) n++;
        }
        return n;
    }

    // 101: 13 cards each (16 in gameMode 5) from four suits plus the room's added suits, with more
    // suits if the seats need more cards; reqUser is the round number.
    void Deal(Room r) {
        int each = (int)r.Table.gameMode == 5 ? 16 : 13;
        List<CardSuit> suits = new List<CardSuit> { CardSuit.CST_CLUB, CardSuit.CST_HEART, CardSuit.CST_SPADE, CardSuit.CST_DIAMOND };
        suits.AddRange(r.AddSuits);
        while (suits.Count * 13 < each * r.Table.playerList.Count) suits.Add((CardSuit)(suits.Count % 4));
        List<Card> deck = new List<Card>();
        foreach (CardSuit suit in suits) {
            for (int n = 1; n <= 13; n++) deck.Add(new Card { Suit = suit, Number = (CardNumber)n });
        }
        for (int i = deck.Count - 1; i > 0; i--) {
            int j = rnd.Next(i + 1);
            Card t = deck[i];
            deck[i] = deck[j];
            deck[j] = t;
        }
        r.Dealt++;
        r.Table.roundIndex = r.Dealt;
        r.StartTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
        for (int i = 0; i < r.Table.playerList.Count; i++) {
            ActivePlayer a = r.Table.playerList[i];
            a.fullCardList = deck.GetRange(i * each, each);
            a.layerCardList = new List<LayerCard>();
            a.targetPlayerList = new List<string>();
            a.isGameReady = false;
            a.RoundState = 4;
            a.roundScore = a.specialScore = 0;
            a.specialScoreMode = POKERSCORE.NONE;
            SendTo(players[a.nickName], new MyCardInfo { reqID = 101, reqUser = r.Dealt.ToString(), reqData = "0", cardList = a.fullCardList });
        }
    }

    // 102: rows of 3, 5 and 5 cards kept as sent, scored 0; when all are in, 103 (and 104 after the last round).
    void Submit(Room r, ActivePlayer seat, HandCardInfo hand) {
        List<LayerCard> rows = hand.potCardList;
        if (rows == null || rows.Count != 3 || rows[0].CardList.Count != 3 || rows[1].CardList.Count != 5 || rows[2].CardList.Count != 5) {
            Say("102 from " + seat.nickName + " without rows of 3, 5 and 5 cards: ignored");
            return;
        }
        foreach (LayerCard row in rows) {
            row.score = 0;
            row.scoreMode = POKERSCORE.NONE;
        }
        seat.layerCardList = rows;
        seat.RoundState = 5;
        ToTable(r, seat.nickName, Pk(102, seat.nickName, seat.nickName));
        if (Count(r, 5) < r.Table.MaxPlayer) return;
        foreach (ActivePlayer a in r.Table.playerList) {
            a.roundScore = 0;
            a.playerScore += a.roundScore;
            a.RoundState = 6;
        }
        r.Results++;
        SnapshotToTable(r, null, 103);
        if (r.Dealt >= r.Table.roundLimit) EndRoom(r, true);
    }

    // 110: relayed to the others, never echoed. All others agreeing, or the requester's own OK (its
    // 90-second timer ran out, and then every client closes), ends the room; CANCEL ends the vote.
    void Vote(Room r, ActivePlayer seat, string answer) {
        if (seat.nickName == r.VoteBy) {
            if (answer == "OK") EndRoom(r, true);
            return;
        }
        ToTable(r, seat.nickName, Pk(110, seat.nickName, answer));
        if (answer == "OK") {
            seat.reqRoom = RequireRoom.AGREE;
            if (r.Table.playerList.FindAll(x => x.reqRoom == RequireRoom.AGREE).Count >= r.Table.playerList.Count - 1) EndRoom(r, true);
        } else {
            r.VoteBy = null;
            foreach (ActivePlayer a in r.Table.playerList) a.reqRoom = RequireRoom.NOT_REQUEST;
        }
    }

    // 111: before the first deal a joiner gives up the seat; the creator, or anyone once cards were
    // dealt, keeps it but is out of the room ("ForceOut" greys it on the others' tables).
    void Leave(Room r, ActivePlayer seat) {
        if (r.Dealt > 0 || seat.nickName == r.Creator) {
            seat.isRoom = false;
            ToTable(r, seat.nickName, Pk(111, seat.nickName, "ForceOut"));
            return;
        }
        r.Table.playerList.Remove(seat);
        if (r.Opened) {
            r.Opened = false;
            foreach (ActivePlayer a in r.Table.playerList) {
                a.RoundState = 1;
                a.isGameReady = false;
            }
        }
        ToTable(r, null, Pk(111, seat.nickName, ""));
    }

    // The room is gone; a game with a scored round goes into the score table (122), and 104 tells the room it is over.
    void EndRoom(Room r, bool over) {
        rooms.Remove(r.Table.tableID);
        if (r.Results > 0) {
            PlayLogInfo log = new PlayLogInfo { tableID = r.Table.tableID, StartDate = r.Created };
            foreach (ActivePlayer a in r.Table.playerList) {
                log.playerList.Add(new PlayLogPlayerInfo { playerNickName = a.nickName, playerScore = a.playerScore });
            }
            logs.Add(log);
        }
        if (!over) return;
        foreach (ActivePlayer a in r.Table.playerList) a.RoundState = 7;
        ToTable(r, null, Pk(104, "", r.Table.tableID.ToString()));
    }
}
