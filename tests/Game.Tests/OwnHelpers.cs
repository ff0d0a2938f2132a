// Helpers for OwnCodeTests and StartupTests: a one-client game server the test speaks for, what the
// stand-in server logs, the Login scene pointed at a game port, a scene of a test's own objects, and
// the clean-up after each test.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using poker.Core.Packet;
using UnityEngine;
using UnityEngine.SceneManagement;

// Takes one client on a free port of the test address, greets it at once (or after greetDelay ms)
// with the given text (as one UnityPlugin blob) and then reads and writes blobs, so a test sees
// exactly what the client sent.
public sealed class FakeGameServer : IDisposable
{
    public readonly int Port;
    readonly TcpListener listener;
    readonly ManualResetEventSlim greeted = new ManualResetEventSlim();
    Socket client;

    public FakeGameServer(string greeting, int greetDelay = 0)
    {
        listener = new TcpListener(IPAddress.Parse(Harness.Address), 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Thread accept = new Thread(() =>
        {
            try
            {
                client = listener.AcceptSocket();
                client.ReceiveTimeout = 15000;
                Thread.Sleep(greetDelay);
                client.Send(UnityPlugin.CompressUnity(Encoding.UTF8.GetBytes(greeting)));
            }
            catch (Exception)
            {
            }
            greeted.Set();
        });
        accept.IsBackground = true;
        accept.Start();
    }

    Socket Client
    {
        get
        {
            greeted.Wait(15000);
            return client;
        }
    }

    public void Send(string text)
    {
        Client.Send(UnityPlugin.CompressUnity(Encoding.UTF8.GetBytes(text)));
    }

    // The next blob the client sent, decompressed.
    public string Receive()
    {
        byte[] head = Read(4);
        byte[] blob = new byte[4 + BitConverter.ToInt32(head, 0)];
        Array.Copy(head, blob, 4);
        Array.Copy(Read(blob.Length - 4), 0, blob, 4, blob.Length - 4);
        return Encoding.UTF8.GetString(UnityPlugin.DecompressUnity(blob));
    }

    byte[] Read(int count)
    {
        byte[] buffer = new byte[count];
        int got = 0;
        while (got < count)
        {
            int n = Client.Receive(buffer, got, count - got, SocketFlags.None);
            if (n <= 0)
            {
                throw new IOException("the client closed the connection");
            }
            got += n;
        }
        return buffer;
    }

    public void Dispose()
    {
        listener.Stop();
        if (client != null)
        {
            client.Close();
        }
    }
}

// What the stand-in server logs while it lives ("recv <reqNickName> <reqID> <reqUser> <reqData>" for each packet).
public sealed class ServerLog : IDisposable
{
    readonly StringWriter text = new StringWriter();
    readonly TextWriter writer;

    public ServerLog()
    {
        writer = TextWriter.Synchronized(text);
        Harness.Server.Log = writer;
    }

    public string Text
    {
        get { lock (writer) { return text.ToString(); } }
    }

    public void Dispose()
    {
        Harness.Server.Log = null;
    }
}

public static class Own
{
    // The Login scene as the start loads it, its SocketClient pointed at the given game port, up to
    // the greeting. The last scene's socket is closed once the Login scene is built: Fresh misses it
    // when its SocketClient is destroyed, and Login.Start keeps a connected one with its old SocketClient.
    public static void StartLoginOn(int port, Action fresh = null)
    {
        // The stand-in server's page is the reachability check before every connect.
        GameServer s = Harness.Server;
        Harness.Fresh();
        if (fresh != null)
        {
            fresh();
        }
        Login last = Scenes.login;
        Load("Login", () => !ReferenceEquals(Scenes.login, last));
        CloseSocket();
        BaseGame.bServerOnline = false;
        Scenes.login.GetComponent<SocketClient>().port = port;
        Harness.RunUntil(() => BaseGame.bServerOnline);
    }

    // The same against the stand-in server; fresh runs after the prefs are cleared.
    public static void StartLogin(Action fresh = null)
    {
        StartLoginOn(Harness.Server.GamePort, fresh);
    }

    // The typed-ID login up to the started lobby.
    public static void LoginAs(string nick)
    {
        StartLogin();
        Scenes.login.LabelID.text = nick;
        Scenes.loginButton.SendMessage("OnClick");
        Harness.RunUntil(() => Harness.Scene == "Main");
        Harness.Frames(2);
    }

    // A scene of the given objects under a "UI Root", loaded and started.
    public static void LoadScene(string name, Action<GameObject> build)
    {
        GameObject root = null;
        Harness.Fresh();
        Host.AddScene(name, () =>
        {
            root = new GameObject("UI Root");
            build(root);
        });
        Load(name, () => root != null);
        Host.RunFrame();
    }

    // After a test: an empty scene loaded and the socket closed, so nothing of this test still runs
    // or answers in the next one.
    public static void Leave()
    {
        Host.AddScene("Empty", () => { });
        Load("Empty", () => Harness.Scene == "Empty");
        CloseSocket();
        BaseGame.bServerOnline = false;
        BaseGame._isReconnecting = false;
        BaseGame.isInternetBroken = false;
    }

    // Closes the last socket (a reconnect in the last scene's final frame may have opened it) and
    // gives its receive callback time to run now rather than in the next login.
    static void CloseSocket()
    {
        if (SocketClient._clientSocket != null)
        {
            SocketClient._clientSocket.Close();
        }
        Thread.Sleep(50);
    }

    // The last scene runs one more frame with the cleared state, and a load it asks for then wins:
    // load again until the scene is built.
    static void Load(string name, Func<bool> built)
    {
        for (int i = 0; i < 10 && !built(); i++)
        {
            SceneManager.LoadScene(name);
            Host.RunFrame();
        }
    }
}
