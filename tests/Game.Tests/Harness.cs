// Test helpers: the stand-in server in-process, running frames, a logged-in lobby through the
// start's scenes, and a raw protocol client that plays the other seats at a table.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using poker.Core.Packet;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    // The loopback address the server binds and the client's ServerIP points at.
    public static readonly string Address = Environment.GetEnvironmentVariable("GAME_TEST_ADDRESS") ?? "127.0.0.1";
    public const string AgentPassword = "123456";
    public const string AgentName = "AgentKim";

    static GameServer server;
    static bool registered;
    static int nickCounter;

    public static GameServer Server
    {
        get
        {
            if (server == null)
            {
                server = new GameServer();
                server.Host = Address;
                server.Agents[AgentPassword] = AgentName;
                server.Start();
            }
            return server;
        }
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    // A nickname no earlier test used, so the server's players don't carry over.
    public static string NewNick(string prefix)
    {
        return prefix + (++nickCounter) + "_" + Environment.ProcessId % 1000;
    }

    // A new session: the last socket closed, the prefs cleared, the start's scenes registered.
    public static void Fresh()
    {
        // SocketClient's read callback holds a pool thread until the next read completes; with the
        // default minimum of one thread per CPU a read can start later than the server's gap between
        // messages, and two messages read together lose the second.
        ThreadPool.SetMinThreads(32, 32);
        CloseSocket();
        BaseGame.bServerOnline = false;
        BaseGame._isReconnecting = false;
        BaseGame.isInternetBroken = false;
        PlayerPrefs.DeleteAll();
        if (!registered)
        {
            Scenes.Register();
            registered = true;
        }
        Scenes.ServerIP = Address;
    }

    // Closes the client's socket and waits for its pending receive to end on its pool thread (a read
    // of 0 calls BaseGame.CallReConnect, an error clears bServerOnline): landing after the next Login
    // scene has connected, that would make the client connect again.
    public static void CloseSocket()
    {
        Socket last = SocketClient._clientSocket;
        if (last != null && last.Connected)
        {
            BaseGame.tmpIpAddress = null;
            BaseGame.bServerOnline = true;
            last.Shutdown(SocketShutdown.Both);
            last.Close();
            Stopwatch clock = Stopwatch.StartNew();
            while (BaseGame.tmpIpAddress == null && BaseGame.bServerOnline && clock.ElapsedMilliseconds < 2000)
            {
                Thread.Sleep(1);
            }
        }
    }

    // Runs frames until done() holds; fails after the given wall-clock seconds.
    public static void RunUntil(Func<bool> done, double seconds = 15)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out waiting in scene " + Scene);
            Host.RunFrame();
            Thread.Sleep(2);
        }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.RunFrame();
            Thread.Sleep(2);
        }
    }

    // Loads the Login scene against the in-process server and waits for its greeting.
    public static void StartLogin()
    {
        GameServer s = Server;
        Fresh();
        SceneManager.LoadScene("Login");
        RunUntil(() => Scene == "Login" && BaseGame.bServerOnline && !BaseGame._isReconnecting);
    }

    // The typed-ID login, as a user would do it, up to the started lobby.
    public static void LoginAs(string nick)
    {
        StartLogin();
        Scenes.login.LabelID.text = nick;
        Scenes.loginButton.SendMessage("OnClick");
        RunUntil(() => Scene == "Main");
        Frames(2);
    }
}

// Another player at the table, speaking the protocol directly: one compressed blob per write,
// each with UnityPlugin's 4-byte length prefix.
public class RawClient : IDisposable
{
    public readonly string Nick;
    readonly TcpClient tcp;
    readonly NetworkStream stream;

    public RawClient(string nick)
    {
        Nick = nick;
        GameServer s = Harness.Server;
        tcp = new TcpClient(Harness.Address, s.GamePort);
        stream = tcp.GetStream();
        stream.ReadTimeout = 15000;
        Receive(90);
        LoginInfo info = new LoginInfo();
        info.reqID = 92;
        info.reqUser = "Static";
        info.nickname = nick;
        Send(info);
        Receive(95);
    }

    public void Send(SocketPacket packet)
    {
        packet.reqNickName = Nick;
        byte[] data = UnityPlugin.CompressUnity(Encoding.UTF8.GetBytes(JsonUnity.JsonUnityEncode(packet)));
        stream.Write(data, 0, data.Length);
    }

    public void Send(int reqID, string reqData, string reqUser = null)
    {
        SocketPacket packet = new SocketPacket();
        packet.reqID = reqID;
        packet.reqData = reqData;
        packet.reqUser = reqUser;
        Send(packet);
    }

    // The next message with this reqID, skipping others; its whole text.
    public string Receive(int reqID)
    {
        while (true)
        {
            byte[] head = ReadExactly(4, null);
            byte[] blob = ReadExactly(BitConverter.ToInt32(head, 0), head);
            string text = Encoding.UTF8.GetString(UnityPlugin.DecompressUnity(blob));
            if (JsonUnity.JsonUnityDecode<SocketPacket>(text).reqID == reqID)
            {
                return text;
            }
        }
    }

    public T Receive<T>(int reqID)
    {
        return JsonUnity.JsonUnityDecode<T>(Receive(reqID));
    }

    byte[] ReadExactly(int count, byte[] head)
    {
        int offset = head == null ? 0 : head.Length;
        byte[] buffer = new byte[offset + count];
        if (head != null)
        {
            Array.Copy(head, buffer, offset);
        }
        while (offset < buffer.Length)
        {
            int read = stream.Read(buffer, offset, buffer.Length - offset);
            if (read <= 0)
            {
                throw new IOException("the server closed the connection");
            }
            offset += read;
        }
        return buffer;
    }

    public void Dispose()
    {
        tcp.Close();
    }
}
