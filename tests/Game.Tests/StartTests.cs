using System;
using System.IO;
using Xunit;

public class StartTests
{
    // The start, as the README runs it: the Login scene connects through InternetReconnect's HTTP
    // check and SocketClient.ConnectServer, the typed-ID login reaches the lobby, which shows what
    // the server gave.
    [Fact]
    public void TheStartLogsInAndPrintsTheLobby()
    {
        GameServer server = Harness.Server;
        Harness.Fresh();
        string nick = Harness.NewNick("Start");
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        int rc;
        try
        {
            rc = Program.Main(new string[] { nick, Harness.Address });
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Equal(0, rc);
        string text = output.ToString();
        Assert.Contains("nickname: " + nick, text);
        Assert.Matches(@"user ID : 1\d\d\d", text);
        Assert.Contains("diamonds: " + server.StartItems, text);
        Assert.Contains("notice  : " + server.Notice, text);
    }
}
