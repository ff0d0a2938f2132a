// The start: a short console host that does Unity's part for the first scenes. It loads the Login
// scene, runs frames at the scripts' 50 per second, types the nickname into LabelID, clicks the PC
// login once the server's greeting has arrived, prints the lobby and quits.
// Usage: Example <nickname> [server address]
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string nickName = args.Length > 0 ? args[0] : "Player";
        if (args.Length > 1)
        {
            Scenes.ServerIP = args[1];
        }

        // Enough pool threads for SocketClient's read callbacks, which each hold one until the next read.
        ThreadPool.SetMinThreads(32, 32);
        Scenes.Register();
        SceneManager.LoadScene("Login");

        bool clicked = false;
        int lobbyFrames = 0;
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < 30)
        {
            Host.RunFrame();
            Thread.Sleep(20);

            if (!clicked && BaseGame.bServerOnline && SceneManager.GetActiveScene().name == "Login")
            {
                Scenes.login.LabelID.text = nickName;
                Scenes.loginButton.SendMessage("OnClick");
                clicked = true;
            }

            if (SceneManager.GetActiveScene().name == "Main" && ++lobbyFrames == 25)
            {
                Console.WriteLine("nickname: " + Scenes.main.nickNameLabel.text);
                Console.WriteLine("user ID : " + Scenes.main.userID.text);
                Console.WriteLine("diamonds: " + Scenes.main.ItemLabel.text);
                Console.WriteLine("notice  : " + Scenes.main.NoticeLabel.text);
                Application.Quit();
                return 0;
            }
        }

        Console.Error.WriteLine("The lobby was not reached; is the server running at " + Scenes.ServerIP + "?");
        return 1;
    }
}
