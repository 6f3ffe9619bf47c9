/*
 * Checks the rank screen that MainMenu button 2 opens: the Text rows under its scroll content, the
 * "Your Rank" line, how often it asks the server, how its rows are laid out and its offline
 * dialog. Rows gathers the content's Text children in child order, and Words gives their strings,
 * four per player: place, name, region and level. The first test has a second player join and
 * leave through the raw-link helpers of ServerLinkTests.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankSceneTests
{
    const string kMyRank = "Canvas/RankScene/MyRank";

    static List<Text> Rows()
    {
        Transform pContent = Play.Find("Canvas/RankScene/Panel/ScrollView/Viewport/Content").transform;
        List<Text> pRows = new List<Text>();
        for (int i = 0; i < pContent.childCount; i++)
        {
            Text pText = pContent.GetChild(i).GetComponent<Text>();
            // Children without a Text are skipped, so only row texts are counted.
            if (pText != null)
            {
                pRows.Add(pText);
            }
        }
        return pRows;
    }

    static string[] Words()
    {
        return Rows().ConvertAll(t => t.text).ToArray();
    }

    [Fact]
    public void RankScreenAsksOnceOnlineListsThePlayersAndMyRank()
    {
        Play.Launch();
        Play.Click("Canvas/MainMenu/2");
        Play.Wait(1);
        // Before any server answers there are no rows, and the line shows rank 100.
        Assert.Empty(Words());
        Assert.Equal("Your Rank: 100  ( In Online Players )", Play.Text(kMyRank));
        Server pServer = Play.StartServer();
        try
        {
            // A better player who has left is held, but neither listed nor counted.
            using (TcpClient pGone = ServerLinkTests.Join())
            {
                ServerLinkTests.Send(pGone, "<S5|gone><S3>");
                ServerLinkTests.Send(pGone, "<SD|" + ServerLinkTests.Code(ServerLinkTests.Read(pGone, "<SD")) + "9>");
                ServerLinkTests.Read(pGone, "<SM");
            }
            // Waits up to five seconds for the server to see the helper's link close.
            Assert.True(SpinWait.SpinUntil(() => pServer.OnlineCount == 0, 5000));
            // Once the helper has gone, the game is the only online player: one row of four words
            // and rank 1, even though the server still holds two players.
            Assert.True(Play.Until(() => Words().Length == 4 && Play.Text(kMyRank).StartsWith("Your Rank: 1 ")));
            Assert.Equal(2, pServer.PlayerCount);
            Assert.Equal(new[] { "1", "Unkown", "English", "0" }, Words());
            // Any second <SA> would bring another list.
            GameDefine.kAllPlayersRankInfo = null;
            // After the stored list is cleared, nothing new arrives within half a second, so the
            // screen asked only once.
            Assert.False(Play.Until(() => GameDefine.kAllPlayersRankInfo != null, 0.5f));
            Assert.Equal(4, Words().Length);
            Play.Click("Canvas/RankScene/CloseButton");
            Assert.NotNull(Play.Find("Canvas/MainMenu"));
        }
        finally
        {
            pServer.Stop();
        }
        Play.NoErrors();
    }

    [Fact]
    public void RowsFollowTheListOnceWithLongWordsLarger()
    {
        Play.Launch();
        Play.Click("Canvas/MainMenu/2");
        RecvMsg.RecvNewMsg("<SL|Alexander Longname|China|12|Bo|UK|3>");
        Play.Frames();
        // A second list after the first is not drawn, so Zed never shows.
        RecvMsg.RecvNewMsg("<SL|Zed|UK|30>");
        Play.Frames();
        Assert.Equal(new[] { "1", "Alexander Longname", "China", "12", "2", "Bo", "UK", "3" }, Words());
        List<Text> pRows = Rows();
        Assert.Equal(new[] { "No", "NAME", "REGION", "LEVEL" }, new[] { Play.Text("Canvas/RankScene/Panel/No"), Play.Text("Canvas/RankScene/Panel/Name"), Play.Text("Canvas/RankScene/Panel/Country"), Play.Text("Canvas/RankScene/Panel/GameLevel") });
        for (int i = 0; i < 8; i++)
        {
            // Columns sit 240 apart starting at -360: for i = 5 ("Bo"), x = 240 * 1 - 360 = -120.
            // The second player's row drops to -36.4, and only the long name at i = 1 is scaled
            // 0.8 instead of 0.7.
            Assert.Equal(240 * (i % 4) - 360, pRows[i].transform.localPosition.x, 3);
            Assert.Equal(i < 4 ? 0 : -36.4f, pRows[i].transform.localPosition.y, 3);
            Assert.Equal(i == 1 ? 0.8f : 0.7f, pRows[i].transform.localScale.x, 3);
        }
        Play.NoErrors();
        // An empty list is read to its end and shows no rows.
        Play.Launch();
        Play.Click("Canvas/MainMenu/2");
        RecvMsg.RecvNewMsg("<SL|>");
        // Frames run on a task with a five-second limit, so a read that never ends fails the test
        // instead of hanging it.
        Assert.True(Task.Run(() => Play.Frames()).Wait(5000), "the list is read forever");
        Assert.Empty(Words());
    }

    [Fact]
    public void OfflineRankScreenOffersTheNetSettingsAndEscapeLeaves()
    {
        Play.Launch();
        Engine.Reachability = NetworkReachability.NotReachable;
        Play.Click("Canvas/MainMenu/2");
        Play.Frames();
        Assert.Equal("Open net,you can view rank", Play.Text("Canvas/TCDlg(Clone)/Text"));
        // While the dialog is up, the close button does not leave the screen.
        Play.Click("Canvas/RankScene/CloseButton");
        Play.Frames();
        Assert.NotNull(Play.Find("Canvas/RankScene"));
        Play.Click("Canvas/TCDlg(Clone)/YesButton");
        Assert.Contains("OpenURL: app-settings:", Play.Printed());
        // Holding Escape for two frames leaves the rank screen for the main menu.
        Engine.HoldKey(KeyCode.Escape);
        Play.Frames(2);
        Assert.NotNull(Play.Find("Canvas/MainMenu"));
        Assert.Null(Play.Find("Canvas/RankScene"));
        Play.NoErrors();
    }
}
