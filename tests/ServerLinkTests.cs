using UnityEngine;
using Xunit;

public class ServerLinkTests
{
    [Fact]
    public void AdIntervalFromServerIsClamped()
    {
        Play.Launch();
        RecvMsg.RecvNewMsg("<SI|7>");
        Assert.Equal(3, GameDefine.GetInstlInterval());
        RecvMsg.RecvNewMsg("<SI|0><SI|");
        Assert.Equal(2, GameDefine.GetInstlInterval());
        RecvMsg.RecvNewMsg("4>");
        Assert.Equal(4, GameDefine.GetInstlInterval());
    }

    [Fact]
    public void MenuShowsOnlinePlayersOnceVerified()
    {
        Server pServer = Play.StartServer();
        try
        {
            Play.Launch();
            Play.Online();
            Assert.True(Play.Until(() => Play.Text("Canvas/MainMenu/PlayerNum") == "Online Players: 1"));
        }
        finally
        {
            pServer.Stop();
        }
        Play.NoErrors();
    }
}
