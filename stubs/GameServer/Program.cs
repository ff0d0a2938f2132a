// Command line of the stand-in game server (plain replacement; see README): parses the options and runs until killed.
using System;
using System.Threading;

static class Program
{
    public static int Main(string[] args)
    {
        GameServer server = new GameServer();
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--host": server.Host = value; i++; break;
                case "--agent":
                    // --agent PASSWORD=Name (repeatable)
                    int eq = value == null ? -1 : value.IndexOf('=');
                    if (eq <= 0)
                    {
                        Console.Error.WriteLine("--agent wants PASSWORD=Name");
                        return 2;
                    }
                    server.Agents[value.Substring(0, eq)] = value.Substring(eq + 1);
                    i++;
                    break;
                default:
                    Console.Error.WriteLine("usage: GameServer [--host 127.0.0.1] [--agent PASSWORD=Name ...]");
                    return 2;
            }
        }
        server.Log = Console.Out;
        server.Start();
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
