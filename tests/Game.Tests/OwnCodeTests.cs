using System;
using System.Text.Json;
using poker.Core.Packet;
using UnityEngine;
using Xunit;

// The project's own packets, JsonUnity and UnityPlugin, through the scripts that use them: the PC
// login's packet as SocketClient.SendData puts it on the wire, and the server's replies as
// SocketClient reads them into its 20480-byte buffer and Login.OnReceiveSocket decodes them. The
// server here greets the moment it accepts, so the greeting often waits before SocketClient's first
// receive (which .NET then completes inside the connect callback).
public class OwnCodeTests : IDisposable
{
    public void Dispose()
    {
        Own.Leave();
    }

    const string Greeting = "{\"reqID\":90,\"reqUser\":\"1.0\",\"reqData\":\"Hello\"}<!--ENDSOCKET-->";

    // One greeting blob in the zero-padded receive buffer comes out as the message alone, and the
    // LoginInfo that LoginWithStatic builds reaches the server as JSON with every field it set.
    [Fact]
    public void ThePcLoginPacketReachesTheServerAsTheScriptBuiltIt()
    {
        using (FakeGameServer fake = new FakeGameServer(Greeting))
        {
            Own.StartLoginOn(fake.Port);
            Harness.RunUntil(() => BaseGame._NoticeData == "Hello");
            Assert.Equal(Greeting, Scenes.login.ReceiveMsg);

            string nick = Harness.NewNick("Packet");
            Scenes.login.LabelID.text = nick;
            Scenes.loginButton.SendMessage("OnClick");

            JsonElement sent = JsonDocument.Parse(fake.Receive()).RootElement;
            Assert.Equal(92, sent.GetProperty("reqID").GetInt32());
            Assert.Equal("Static", sent.GetProperty("reqUser").GetString());
            Assert.Equal(nick, sent.GetProperty("reqNickName").GetString());
            Assert.Equal(nick, sent.GetProperty("nickname").GetString());
            Assert.Equal("testprovince", sent.GetProperty("province").GetString());
            Assert.Equal("testcity", sent.GetProperty("city").GetString());
        }
    }

    // A 95 reply, end marker and the start of another message in it, takes the typed-ID login to the
    // lobby with the account the server gave; an agent's password keeps the agent badge unset.
    [Theory]
    [InlineData("None", "False")]
    [InlineData("123456", "None")]
    public void TheLoginReplyIsDecodedUpToTheEndMarker(string password, string agentRegistered)
    {
        using (FakeGameServer fake = new FakeGameServer(Greeting))
        {
            Own.StartLoginOn(fake.Port);
            Scenes.login.LabelID.text = Harness.NewNick("Reply");
            Scenes.loginButton.SendMessage("OnClick");
            fake.Receive();

            fake.Send("{\"reqID\":95,\"reqData\":\"" + password + "\",\"userId\":4321,\"userItem\":17,\"joinIP\":\"10.9.8.7\"}"
                + "<!--ENDSOCKET-->{\"reqID\":7,");
            Harness.RunUntil(() => Harness.Scene == "Main");

            Assert.Equal(password, PlayerPrefs.GetString("password"));
            Assert.Equal(agentRegistered, PlayerPrefs.GetString("AgentRegistered", "None"));
            Assert.Equal("4321", PlayerPrefs.GetString("UserID"));
            Assert.Equal("17", PlayerPrefs.GetString("UserItem"));
            Assert.Equal("10.9.8.7", PlayerPrefs.GetString("MyIP"));
        }
    }
}
