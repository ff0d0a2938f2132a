using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using poker.Core.Packet;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Start-up, network, voice and media jobs, each from its start with the stand-ins and the stand-in server.
public class StartupTests : IDisposable
{
    public void Dispose()
    {
        Own.Leave();
    }

    // Launcher.Start asks the update host for this platform's app; the host here is a loopback
    // listener put in Launcher's url (its public host is never contacted). The answer is discarded.
    [Fact]
    public void TheUpdateCheckAsksForThisAppsLatestVersion()
    {
        FieldInfo url = typeof(Launcher).GetField("url", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.NotNull(url);
        TcpListener http = new TcpListener(IPAddress.Parse(Harness.Address), 0);
        http.Start();
        string request = "";
        Thread serve = new Thread(() =>
        {
            try
            {
                using (Socket s = http.AcceptSocketAsync().Result)
                {
                    byte[] one = new byte[1];
                    while (!request.EndsWith("\r\n\r\n") && s.Receive(one) == 1)
                    {
                        request += (char)one[0];
                    }
                    s.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: 17\r\n"
                        + "Connection: close\r\n\r\n{\"version\":\"2.0\"}"));
                }
            }
            catch (Exception)
            {
            }
        });
        serve.Start();
        Launcher launcher = null;
        Own.LoadScene("Launcher", root =>
        {
            launcher = Scenes.Child(root, "Launcher").AddComponent<Launcher>();
            launcher.valueLabel = Scenes.Label(root, "valueLabel");
            launcher.slider = Scenes.Child(root, "slider").AddComponent<UISlider>();
            url.SetValue(launcher, "http://" + Harness.Address + ":" + ((IPEndPoint)http.LocalEndpoint).Port + "/apps/latest/");
        });
        serve.Join(15000);
        http.Stop();

        Assert.StartsWith("GET /apps/latest/YOUR_FIR_TEST_APP_ID?api_token=YOUR_FIR_API_TOKEN HTTP/1.1\r\n", request);
        Assert.Contains("Accept: application/json", request);
        Assert.Equal("更新 0%", launcher.valueLabel.text);
        Assert.Equal(0f, launcher.slider.value);
    }

    // With no update host answering, the check gives the empty AppInfo it made first.
    [Fact]
    public void AnUnreachableUpdateHostGivesAnEmptyAppInfo()
    {
        Assert.NotNull(new AutoPatch().GetJsonResponse("http://" + Harness.Address + ":1/apps/latest/x"));
    }

    // The server's version differs from the one this device last saw: the old-app panel shows and
    // the login stops; its button opens the download page and quits, telling the server (98), and the
    // updated app starts again.
    [Fact]
    public void AChangedServerVersionShowsTheOldAppPanelWhoseButtonQuits()
    {
        using (ServerLog log = new ServerLog())
        {
            Own.StartLogin(() => PlayerPrefs.SetString("AppVer", "0.9"));
            Harness.RunUntil(() => Scenes.login.OldAppObject.activeSelf);
            Assert.Equal("-1", PlayerPrefs.GetString("AppVer"));

            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Scenes.login.OnOldAppExit();
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Application.OpenURL: http://www.cardgame.example", output.ToString());
            Assert.Equal("Closed", PlayerPrefs.GetString("CurGameState"));
            Harness.RunUntil(() => log.Text.Contains(" 98 "));

            // The updated app's next start takes the server's version and goes on to the login.
            string kept = PlayerPrefs.GetString("AppVer");
            Own.StartLogin(() => PlayerPrefs.SetString("AppVer", kept));
            Harness.RunUntil(() => PlayerPrefs.GetString("AppVer") == Harness.Server.Version, 5);
            Assert.False(Scenes.login.OldAppObject.activeSelf);
        }
    }

    // The agreement text opens and closes; each tick of the agreement box flips the WeChat button,
    // and a disabled one takes no click.
    [Fact]
    public void TheAgreementTickTurnsTheWeChatButtonOnAndOff()
    {
        using (ServerLog log = new ServerLog())
        {
            Own.StartLogin();
            Login login = Scenes.login;
            login.LoadAgreeObject();
            Assert.True(login.AgreeObject.activeSelf);
            login.HideAgreeObject();
            Assert.False(login.AgreeObject.activeSelf);

            GameObject wechat = login.LoginObject.transform.Find("BtnLoginWithWeChat").gameObject;
            login.EnableWechat();
            Assert.True(wechat.GetComponent<UIButton>().isEnabled);
            Assert.Equal((Color)new Color32(255, 255, 255, 255), wechat.GetComponent<UISprite>().color);
            login.EnableWechat();
            Assert.False(wechat.GetComponent<UIButton>().isEnabled);
            Assert.Equal((Color)new Color32(200, 200, 200, 255), wechat.GetComponent<UISprite>().color);

            wechat.SendMessage("OnClick");
            Harness.Frames(50);
            Assert.DoesNotContain(" 92 ", log.Text);
        }
    }

    // In the editor the WeChat button logs in as "Editor" with the test name of this machine's address.
    [Fact]
    public void TheWeChatButtonInTheEditorLogsInAsEditor()
    {
        using (ServerLog log = new ServerLog())
        {
            Own.StartLogin();
            Scenes.login.LoginObject.transform.Find("BtnLoginWithWeChat").gameObject.SendMessage("OnClick");
            Harness.RunUntil(() => Harness.Scene == "Main");
            Assert.Contains(" 92 Editor ", log.Text);
        }
        Assert.Equal("None", PlayerPrefs.GetString("password"));
        Assert.Matches(@"^1\d\d\d$", PlayerPrefs.GetString("UserID"));
    }

    // Pings of a loopback address keep the network quiet; a failed ping (an empty address, which
    // sends nothing) shows NetWorkBadPanel, and its close button removes it and starts the pings again.
    [Fact]
    public void AFailedPingShowsTheBadNetworkPanelAndClosingItPingsAgain()
    {
        IntenetChecker checker = null;
        Own.LoadScene("NetCheck", root =>
        {
            checker = Scenes.Child(root, "InternetChecker").AddComponent<IntenetChecker>();
            checker.pingAddress = Harness.Address;
        });
        Func<GameObject> panel = () => GameObject.Find("NetWorkBadPanel(Clone)");
        for (int i = 0; i < 200; i++)
        {
            Host.RunFrame();
            Thread.Sleep(10);
        }
        Assert.Null(panel());

        checker.pingAddress = "";
        Harness.RunUntil(() => panel() != null);
        panel().transform.Find("btnClose").gameObject.SendMessage("OnClick");
        Host.RunFrame();
        Assert.Null(panel());
        Harness.RunUntil(() => panel() != null);
    }

    // The server drops the connection: the lobby shows ReconnectPanel, and once the server is back
    // the client is connected again and known to it (its bonus reaches the lobby).
    [Fact]
    public void ADroppedConnectionReconnectsWhenTheServerIsBack()
    {
        GameServer server = Harness.Server;
        string nick = Harness.NewNick("Drop");
        Own.LoginAs(nick);
        bool stopped = true;
        server.Stop();
        try
        {
            Harness.RunUntil(() => GameObject.Find("ReconnectPanel(Clone)") != null);
            server.Start();
            stopped = false;
            Harness.RunUntil(() => GameObject.Find("ReconnectPanel(Clone)") == null);
            Assert.True(BaseGame.bServerOnline);
            Assert.Equal("Main", Harness.Scene);

            server.GiveBonus(nick, 5);
            Harness.RunUntil(() => Scenes.main.ItemLabel.text == (server.StartItems + 5).ToString());
        }
        finally
        {
            if (stopped)
            {
                server.Start();
            }
        }
    }

    // The game server takes the connection but greets only after four seconds, past the client's
    // three-second connect wait: the client keeps that connection and reads the greeting on it.
    [Fact]
    public void AGreetingLaterThanTheConnectWaitArrivesOnTheSameConnection()
    {
        const string greeting = "{\"reqID\":90,\"reqUser\":\"1.0\",\"reqData\":\"Late\"}<!--ENDSOCKET-->";
        using (FakeGameServer fake = new FakeGameServer(greeting, 4000))
        {
            Own.StartLoginOn(fake.Port);
            Harness.RunUntil(() => Scenes.login.ReceiveMsg == greeting);
        }
    }

    // The server's page takes the reachability check but never answers: each try of the reconnect
    // panel gives up within seconds and the next one follows, so no frame (nor the countdown) stalls.
    [Fact]
    public void ASilentServerPageDoesNotFreezeTheReconnectPanel()
    {
        GameServer server = Harness.Server;
        Own.LoginAs(Harness.NewNick("Silent"));
        server.Stop();
        TcpListener page = new TcpListener(IPAddress.Parse(Harness.Address), server.HttpPort);
        List<Socket> asked = new List<Socket>();
        try
        {
            page.Start();
            Thread accept = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        Socket s = page.AcceptSocket();
                        lock (asked) { asked.Add(s); }
                    }
                }
                catch (Exception)
                {
                }
            });
            accept.IsBackground = true;
            accept.Start();
            Harness.RunUntil(() => GameObject.Find("ReconnectPanel(Clone)") != null);

            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            double longest = 0;
            while (clock.Elapsed.TotalSeconds < 8)
            {
                double start = clock.Elapsed.TotalSeconds;
                Host.RunFrame();
                longest = Math.Max(longest, clock.Elapsed.TotalSeconds - start);
                Thread.Sleep(2);
            }
            lock (asked) { Assert.True(asked.Count >= 2, "the page was asked " + asked.Count + " times"); }
            Assert.True(longest < 5, "a frame took " + longest + " s");
        }
        finally
        {
            page.Stop();
            lock (asked)
            {
                foreach (Socket s in asked)
                {
                    s.Close();
                }
            }
            server.Start();
        }
    }

    // With the server gone for the whole 120 s countdown, the lobby shows NetWorkBadPanel (through
    // the BaseGame that Main's RequireComponent puts beside it), whose close button goes to Login.
    [Fact]
    public void WithoutTheServerFor120SecondsTheBadNetworkPanelLeadsToLogin()
    {
        GameServer server = Harness.Server;
        Own.LoginAs(Harness.NewNick("Gone"));
        Func<GameObject> panel = () => GameObject.Find("NetWorkBadPanel(Clone)");
        bool stopped = true;
        server.Stop();
        try
        {
            Harness.RunUntil(() => GameObject.Find("ReconnectPanel(Clone)") != null);
            for (int i = 0; i < 6100 && panel() == null; i++)
            {
                Host.RunFrame();
            }
            Assert.NotNull(panel());
            Assert.Null(GameObject.Find("ReconnectPanel(Clone)"));
            server.Start();
            stopped = false;
            panel().transform.Find("btnClose").gameObject.SendMessage("OnClick");
            Harness.RunUntil(() => Harness.Scene == "Login");
        }
        finally
        {
            if (stopped)
            {
                server.Start();
            }
        }
    }

    // Back from the background the lobby sends 4; quitting sends 98, marks the game closed and
    // releases the socket.
    [Fact]
    public void ResumeSendsFourAndQuitSends98AndReleasesTheSocket()
    {
        string nick = Harness.NewNick("Pause");
        using (ServerLog log = new ServerLog())
        {
            Own.LoginAs(nick);
            Scenes.main.gameObject.SendMessage("OnApplicationPause", false);
            Harness.RunUntil(() => log.Text.Contains("recv " + nick + " 4 "));
            Application.Quit();
            Harness.RunUntil(() => log.Text.Contains("recv " + nick + " 98 "));
        }
        Assert.Equal("Closed", PlayerPrefs.GetString("CurGameState"));
        Assert.False(BaseGame.bServerOnline);
        Assert.False(SocketClient._clientSocket.Connected);
    }

    // Push-to-talk at a table: the recording is written as voice.wav and uploaded, the table's players
    // get 116, and PlayVoiceChat (what their 116 runs) downloads and plays a clip of the recorded length.
    [Fact]
    public void AVoiceMessageReachesTheTableAndPlays()
    {
        RawClient[] others = GamePlayScene.CreateTable(Harness.NewNick("Voice"), 2);
        try
        {
            string table = PlayerPrefs.GetString("RoomNumber");
            MicRec mic = AddVoicePanel();

            mic.m_PauseButton.SendMessage("OnPress", true);
            Assert.True(mic.volumnObject.activeSelf);
            Thread.Sleep(200);
            mic.m_PauseButton.SendMessage("OnPress", false);
            Assert.False(mic.volumnObject.activeSelf);
            Harness.Frames(60);
            Assert.Equal(table, others[0].Receive<SocketPacket>(116).reqData);

            // The table's receiver gets the 116 too (one machine, one address) and plays the file.
            byte[] wav = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "voice.wav"));
            int samples = BitConverter.ToInt32(wav, 40) / 2;
            Assert.True(samples >= 44100 / 5, "recorded " + samples + " samples");
            Harness.RunUntil(() => GamePlayScene.cards.voiceChatAudio != null && GamePlayScene.cards.voiceChatAudio.isPlaying);
            Assert.Equal(samples, GamePlayScene.cards.voiceChatAudio.clip.samples);
            Assert.Equal(44100, GamePlayScene.cards.voiceChatAudio.clip.frequency);
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }

    // Push-to-talk at a table when the microphone is gone and delivers no samples: the press stops
    // waiting for them instead of freezing the game.
    [Fact]
    public void ATalkPressWithAMicrophoneThatIsGoneDoesNotFreezeTheGame()
    {
        GamePlayScene.CreateRoom(Harness.NewNick("Mute"), 2, 0);
        try
        {
            MicRec mic = AddVoicePanel();

            typeof(MicRec).GetField("inputDevice", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mic, "Unplugged");
            Thread press = new Thread(() => mic.m_PauseButton.SendMessage("OnPress", true));
            press.IsBackground = true;
            press.Start();
            Assert.True(press.Join(5000), "the press still waits for the microphone");
        }
        finally
        {
            GamePlayScene.Leave(new RawClient[0]);
        }
    }

    // The table's push-to-talk panel as the scene holds it: MicRec with its button and volume.
    static MicRec AddVoicePanel()
    {
        GameObject voice = Scenes.Child(GamePlayScene.cards.transform.parent.gameObject, "VoicePanel");
        voice.SetActive(false);
        voice.AddComponent<AudioSource>();
        MicRec mic = voice.AddComponent<MicRec>();
        mic.m_PauseButton = Scenes.Child(voice, "VoiceButton");
        mic.volumnObject = Scenes.Hidden(voice, "Volume");
        voice.SetActive(true);
        Host.RunFrame();
        return mic;
    }

    // The voice server drops the upload part-way (it reads the header, then resets the connection):
    // the upload reports failure and leaves the recording free for the next one to replace.
    [Fact]
    public void AnUploadCutOffByTheServerLeavesTheRecordingFree()
    {
        string file = Path.Combine(Application.persistentDataPath, "voice-cut-" + Environment.ProcessId + ".wav");
        File.WriteAllBytes(file, new byte[16 << 20]);
        TcpListener voice = new TcpListener(IPAddress.Parse(Harness.Address), 0);
        voice.Start();
        Thread cut = new Thread(() =>
        {
            Socket s = voice.AcceptSocket();
            s.Receive(new byte[8]);
            Thread.Sleep(500);
            s.LingerState = new LingerOption(true, 0);
            s.Close();
        });
        cut.IsBackground = true;
        cut.Start();
        try
        {
            VoiceChatClient client = new VoiceChatClient(Harness.Address);
            client.port = ((IPEndPoint)voice.LocalEndpoint).Port;
            Assert.True(client.ConnectServer());
            Assert.False(client.SendVoice(1234, file));
            using (FileStream replace = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
        }
        finally
        {
            voice.Stop();
            File.Delete(file);
        }
    }

    // A recorded sample saved by AudioConvert loads back as it was; a file holding another type is
    // refused and loads as an empty sample.
    [Fact]
    public void RecordedAudioSavesAndLoadsBackAndOtherFilesAreRefused()
    {
        string name = "own-audio-" + Environment.ProcessId + ".dat";
        AudioClipSample sample = new AudioClipSample();
        sample.frequency = 8000;
        sample.samples = 3;
        sample.channels = 1;
        sample.sample = new float[] { 0.5f, -0.25f, 1f };
        AudioConvert.SaveFile(name, sample);
        AudioClipSample loaded = AudioConvert.LoadFile(name);
        Assert.Equal(8000, loaded.frequency);
        Assert.Equal(3, loaded.samples);
        Assert.Equal(1, loaded.channels);
        Assert.Equal(sample.sample, loaded.sample);

        AudioConvert.SaveFile(name, new NotASample());
        AudioClipSample refused = AudioConvert.LoadFile(name);
        File.Delete(Path.Combine(Application.persistentDataPath, name));
        Assert.Equal(0, refused.frequency);
        Assert.Null(refused.sample);
    }

    [Serializable]
    public class NotASample
    {
        public int frequency = 8000;
    }

    // Picking a language in the popup switches Localization to it.
    [Fact]
    public void ChoosingALanguageSwitchesTheUi()
    {
        UIPopupList popup = null;
        Own.LoadScene("Language", root =>
        {
            popup = Scenes.Child(root, "LanguagePopup").AddComponent<UIPopupList>();
            popup.gameObject.AddComponent<LanguageSelection>();
        });
        try
        {
            Assert.Equal(Localization.knownLanguages, popup.items);
            Assert.Equal("English", popup.value);
            popup.value = "Chinese";
            Assert.Equal("Chinese", Localization.language);
        }
        finally
        {
            Localization.language = "English";
        }
    }
}
