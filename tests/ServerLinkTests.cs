/*
 * Tests the game's link to the local server that Play.StartServer runs: the key and verify
 * exchange, player counts and ranks, the ad interval, how RecvMsg.RecvNewMsg splits and joins
 * messages, the update notice and reconnecting. Join, Code, Send and Read let a raw TcpClient act
 * as a second player, and RankSceneTests uses them too. Each test that starts a server stops it in
 * finally, so a failure cannot leave it running.
 */
using System;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class ServerLinkTests
{
    const string kPlayers = "Canvas/MainMenu/PlayerNum";

    // A second player on its own link, answering the key with the game's own coding.
    internal static TcpClient Join()
    {
        TcpClient pClient = new TcpClient("127.0.0.1", 8300);
        // The five-second timeout makes a reply that never comes fail the read instead of blocking
        // the test.
        pClient.GetStream().ReadTimeout = 5000;
        // The server opens with a key message tagged "<SS", and the answer is that key's verify
        // code.
        Send(pClient, Code(Read(pClient, "<SS")));
        return pClient;
    }

    internal static string Code(string pKeyMsg)
    {
        MethodInfo pCode = typeof(SendMsg).GetMethod("GetVerifyCode", BindingFlags.NonPublic | BindingFlags.Static);
        // Reflection calls SendMsg's private static GetVerifyCode on the 50 characters that follow
        // the message's first four, so the helper answers exactly as the game does.
        return (string)pCode.Invoke(null, new object[] { pKeyMsg.Substring(4, 50) });
    }

    internal static void Send(TcpClient pClient, string pText)
    {
        // Bytes go out as written with no delimiter added, so pText must carry its own angle
        // brackets.
        byte[] pBytes = Encoding.UTF8.GetBytes(pText);
        pClient.GetStream().Write(pBytes, 0, pBytes.Length);
    }

    // The next message with this tag.
    internal static string Read(TcpClient pClient, string pTag)
    {
        StringBuilder pMsg = new StringBuilder();
        // Bytes gather until the buffer starts with pTag and ends in '>'. A finished message with
        // another tag is dropped before the next byte is read: reading "<SP|2><SM|1>" for "<SM"
        // drops "<SP|2>" and returns "<SM|1>".
        while (!pMsg.ToString().StartsWith(pTag) || pMsg[pMsg.Length - 1] != '>')
        {
            if (pMsg.Length > 0 && pMsg[pMsg.Length - 1] == '>')
            {
                pMsg.Clear();
            }
            int pByte = pClient.GetStream().ReadByte();
            // ReadByte gives -1 when the link closes, which fails the test here.
            Assert.True(pByte >= 0, "link closed");
            pMsg.Append((char)pByte);
        }
        return pMsg.ToString();
    }

    [Fact]
    public void GameVerifiesSendsItsInfoAndGetsItsRankAmongPlayers()
    {
        Server pServer = Play.StartServer(1, 7);
        try
        {
            Play.Launch();
            GameDefine.SetGameLevelNum(3);
            Assert.False(SendMsg.mIsAbleSendMsg);
            // Before going online the game cannot send, and the label shows "No Net".
            Assert.Equal("No Net", Play.Text(kPlayers));
            using TcpClient pOther = Join();
            Send(pOther, "<S1|Zed><S3>");
            Send(pOther, "<SD|" + Code(Read(pOther, "<SD")) + "9>");
            // Zed, the only online player so far, is ranked 1.
            Assert.Equal("<SM|1>", Read(pOther, "<SM"));
            Play.Online();
            Assert.Equal(2, pServer.OnlineCount);
            // With two players online, the game's level 3 ranks below Zed's 9, and the label shows
            // the count.
            Assert.True(Play.Until(() => GameDefine.kMyGameRankNum == 2 && Play.Text(kPlayers) == "Online Players: 2"));
            Assert.Equal(3, GameDefine.GetInstlInterval());
            Assert.Null(Play.Find("Canvas/TCDlg(Clone)"));
            Send(pOther, "<SA>");
            // Zed's list puts Zed first, then the game with the name, region and level it sent.
            Assert.Equal("<SL|Zed|-|9|Unkown|English|3>", Read(pOther, "<SL"));
            // A relaunch sends the same id, so the server knows the player.
            Play.Launch(false);
            Play.Online();
            Assert.True(Play.Until(() => GameDefine.kMyGameRankNum == 2));
            Assert.Equal(2, pServer.PlayerCount);
            pOther.Close();
            Assert.True(Play.Until(() => Play.Text(kPlayers) == "Online Players: 1"));
            // A later count of 0 leaves the label at 1.
            RecvMsg.RecvNewMsg("<SP|0>");
            Play.Frames();
            Assert.Equal("Online Players: 1", Play.Text(kPlayers));
        }
        finally
        {
            pServer.Stop();
        }
        Play.NoErrors();
    }

    [Fact]
    public void AdIntervalFromServerIsClamped()
    {
        Play.Launch();
        RecvMsg.RecvNewMsg("<SI|7>");
        Assert.Equal(3, GameDefine.GetInstlInterval());
        RecvMsg.RecvNewMsg("<SI|0><SI|");
        // A 7 is brought down to 3 and a 0 up to 2, while the unfinished "<SI|" waits for the next
        // chunk, which completes it as 4.
        Assert.Equal(2, GameDefine.GetInstlInterval());
        RecvMsg.RecvNewMsg("4>");
        Assert.Equal(4, GameDefine.GetInstlInterval());
    }

    [Fact]
    public void MessagesSplitAcrossChunksOrSharingOneAreEachHandled()
    {
        Play.Launch();
        RecvMsg.RecvNewMsg("<SP|7><SI|5><S");
        Assert.Equal(7, GameDefine.kCurrentPlayerNum);
        Assert.Equal(5, GameDefine.GetInstlInterval());
        RecvMsg.RecvNewMsg("P|1");
        RecvMsg.RecvNewMsg("2>");
        Assert.Equal(12, GameDefine.kCurrentPlayerNum);
        // "junk>" has no opening bracket and is passed over, and -1 is raised to 2.
        RecvMsg.RecvNewMsg("junk><SM|3><SI|-1>");
        Assert.Equal(3, GameDefine.kMyGameRankNum);
        Assert.Equal(2, GameDefine.GetInstlInterval());
        Play.Frames();
        // Without a link the label stays "No Net", even though a player count arrived.
        Assert.Equal("No Net", Play.Text(kPlayers));
        Play.NoErrors();
    }

    [Fact]
    public void UpdateNoticeOpensInTheMenuAndYesOpensTheStore()
    {
        Server pServer = Play.StartServer(2);
        try
        {
            Play.Launch();
            Assert.True(Play.Until(() => Play.Find("Canvas/TCDlg(Clone)") != null));
            Assert.Equal("Update game,please!", Play.Text("Canvas/TCDlg(Clone)/Text"));
            Play.Click("Canvas/TCDlg(Clone)/YesButton");
            Assert.Contains("OpenURL: https://apps.example/android/tank-battle", Play.Printed());
            // Once the menu has moved on to the level layer, a new update notice opens no dialog.
            Play.Click("Canvas/MainMenu/1");
            RecvMsg.RecvNewMsg("<SU>");
            Play.Frames();
            Assert.Null(Play.Find("Canvas/TCDlg(Clone)"));
        }
        finally
        {
            pServer.Stop();
        }
        Play.NoErrors();
    }

    [Fact]
    public void LinkComesBackThreeSecondsAfterADrop()
    {
        Server pServer = Play.StartServer();
        try
        {
            Play.Launch();
            Play.Online();
            pServer.Stop();
            Assert.True(Play.Until(() => Play.Text(kPlayers) == "No Net"));
            pServer = Play.StartServer();
            // 150 frames and 0.3 seconds after the server comes back, the game has not reconnected
            // yet; it does so later without a relaunch.
            Play.Frames(150);
            Thread.Sleep(300);
            Play.Frames();
            Assert.False(Net.ClientSocket.GetInstance().mIsConnected);
            Assert.True(Play.Until(() => Play.Text(kPlayers) == "Online Players: 1"));
            // Unset, the game's own host doesn't resolve here: the game stays up and tries again.
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
            Play.Launch();
            Thread.Sleep(500);
            Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1");
            Assert.Equal("No Net", Play.Text(kPlayers));
            Assert.True(Play.Until(() => Play.Text(kPlayers) == "Online Players: 1"));
        }
        finally
        {
            pServer.Stop();
        }
        Play.NoErrors();
    }
}
