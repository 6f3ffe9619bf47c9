/*
 * Plays rounds to a win or a loss through the RoundTests helpers, then checks the GameOver panel:
 * its result art, its offline and online parts, when its buttons start to respond and where each
 * one leads. Every test calls Play.Launch first, so static fields and saved data start over. The
 * online test starts the local server and stops it in a finally block, so an assertion that fails
 * mid-test still frees the server before the next test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameOverTests
{
    const string kPanel = "Canvas/GameOver(Clone)";

    /// <summary>
    /// A win and a loss both show their art on the child named Win, so the result is told apart by
    /// the sprite name alone, such as GO_Win_EN or GO_Lose_EN.
    /// </summary>
    static string Art()
    {
        return Play.Find(kPanel + "/Win").GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void PanelShowsTheResultAndButtonsWaitTwoAndAHalfSeconds()
    {
        Play.Launch();
        Play.StartRound(1);
        RoundTests.Win();
        Assert.Equal("GO_Win_EN", Art());
        Assert.NotNull(Play.Find(kPanel + "/NoNet"));
        Assert.Null(Play.Find(kPanel + "/RankNum"));
        // A click at 2.4 s does nothing: the panel is still there 3 s later. The next click, at
        // about 5.4 s, reaches the main menu.
        Play.Wait(2.4f);
        Play.Click(kPanel + "/2");
        Play.Wait(3);
        Assert.NotNull(Play.Find(kPanel));
        Play.Click(kPanel + "/2");
        Play.Frames();
        Assert.NotNull(Play.Find("Canvas/MainMenu"));
        // Back pressed in the frame the panel comes: the next round still runs on.
        Play.StartRound(1);
        RoundTests.MyTank().HurtByBullet(20);
        Play.Frames(30);
        Engine.HoldKey(KeyCode.Escape);
        Play.Frames();
        // Play.Click asserts that the menu button exists, so this line also shows that the Escape
        // pressed earlier left the game on the main menu.
        Play.StartRound(1);
        Play.Wait(4);
        Assert.NotNull(Play.Find("Canvas/GameUI"));
        Play.NoErrors();
    }

    [Fact]
    public void ReplayRepeatsALossAndWrapsAfterTheLastLevel()
    {
        Play.Launch();
        // Level 24 has the highest button in level select: 3 open levels plus 21 locks.
        Play.StartRound(24);
        RoundTests.Lose();
        Assert.Equal("GO_Lose_EN", Art());
        Play.Wait(2.5f);
        Play.Click(kPanel + "/3");
        Play.Frames();
        Assert.Equal("24", RoundTests.Num(0));
        RoundTests.Win();
        // Progress reads 25 after the win, yet replay after this win starts level 1, not 25.
        Assert.Equal(25, GameDefine.GetGameLevelNum());
        Play.Wait(2.5f);
        Play.Click(kPanel + "/3");
        Play.Frames();
        Assert.Equal("1", RoundTests.Num(0));
        Play.NoErrors();
    }

    [Fact]
    public void OnlineTheRankRollsThenShowsTheServersRank()
    {
        Server pServer = Play.StartServer();
        try
        {
            Play.Launch();
            Play.Online();
            Play.StartRound(1);
            RoundTests.Win();
            Assert.Null(Play.Find(kPanel + "/NoNet"));
            // Real-time frames are run until the server's answer sets the rank, since its reply
            // arrives between frames.
            Assert.True(Play.Until(() => GameOver.mMyRank == 1));
            string pRolls = "";
            for (int i = 0; i < 5; i++)
            {
                Play.Wait(0.1f);
                pRolls += Play.Text(kPanel + "/RankNum") + " ";
            }
            Assert.Matches("^([1-9][0-9] ){5}$", pRolls);
            // The trailing space makes Split give a sixth, empty entry, so a count above 3 needs
            // at least three different rolled numbers.
            Assert.True(pRolls.Split(' ').Distinct().Count() > 3);
            Play.Wait(1.5f);
            Assert.Equal("1", Play.Text(kPanel + "/RankNum"));
            Play.Wait(1);
            Play.Click(kPanel + "/1");
            Play.Frames();
            Assert.NotNull(Play.Find("Canvas/RankScene"));
        }
        finally
        {
            // The server stops here even if an assertion throws, so the next test that calls
            // StartServer can start it again.
            pServer.Stop();
        }
        Play.NoErrors();
    }
}
