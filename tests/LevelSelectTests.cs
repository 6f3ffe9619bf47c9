/*
 * Opens level select and checks which levels are open, their star marks, how dragging moves the
 * level layer and snaps it back, and the ways out: the close button, Escape, and the dialog shown
 * when there is no network. Progress and stars are set directly through GameDefine before the
 * screen opens. Count reads the layer's direct children, where each locked level shows as a
 * Lock(Clone) object instead of a numbered button.
 */
using UnityEngine;
using Xunit;

public class LevelSelectTests
{
    [Fact]
    public void LevelsOpenByProgressWithStarsAndTapStarts()
    {
        Play.Launch();
        GameDefine.SetGameLevelNum(3);
        GameDefine.SetStarNum(1, 3);
        GameDefine.SetStarNum(2, 1);
        Play.Click("Canvas/MainMenu/1");
        // Progress 3 opens levels 1 to 3 and leaves 21 locks, 24 levels in all. Level 4 has no
        // button.
        Assert.Equal(21, Count("Lock(Clone)"));
        Assert.Null(Play.Find("Canvas/MoveLayer/4"));
        Assert.NotNull(Play.Find("Canvas/MoveLayer/1/Star03"));
        Assert.NotNull(Play.Find("Canvas/MoveLayer/2/Star01"));
        Assert.Null(Play.Find("Canvas/MoveLayer/2/Star02"));
        // A level that has no stars saved shows no star child. Level 2 with 1 star shows Star01
        // but no Star02.
        Assert.Null(Play.Find("Canvas/MoveLayer/3/Star01"));
        Assert.Equal("3", Play.Text("Canvas/MoveLayer/3/Text"));
        Play.Click("Canvas/MoveLayer/3");
        Assert.Equal(3, GameDefine.kCurrentGameLevel);
        Assert.NotNull(GameLayer.GetInstance());
        Play.NoErrors();
    }

    [Fact]
    public void FreshInstallOpensLevelOne()
    {
        Play.Launch();
        Play.Click("Canvas/MainMenu/1");
        Assert.Equal(1, GameDefine.GetGameLevelNum());
        // A fresh install opens only level 1 and shows 23 locks.
        Assert.Equal(23, Count("Lock(Clone)"));
        Assert.Null(Play.Find("Canvas/MoveLayer/1/Star01"));
        Play.NoErrors();
    }

    [Fact]
    public void SwipesSnapBackAndDragIsNoTap()
    {
        Play.Launch();
        Play.Click("Canvas/MainMenu/1");
        Transform pLayer = Play.Find("Canvas/MoveLayer").transform;
        foreach (int pTo in new[] { 630, 400, 900 })
        {
            Engine.MouseDown(new Vector2(667, 400));
            Play.Frames();
            Engine.MouseMove(new Vector2(pTo, 400));
            Play.Frames();
            // The layer follows the drag at 75 pixels per world unit. For example, 630 gives (630
            // - 667) / 75 ≈ -0.493, and 900 gives about 3.107.
            Assert.Equal((pTo - 667) / 75f, pLayer.position.x, 3);
            Engine.MouseUp(new Vector2(pTo, 400));
            Play.Frames();
            // A click right after a drag starts no round, and within 0.5 s the layer has slid back
            // to x 0.
            Play.Click("Canvas/MoveLayer/1");
            Assert.Null(GameLayer.GetInstance());
            Play.Wait(0.5f);
            Assert.Equal(0, pLayer.position.x, 3);
        }
        // A click still starts nothing after the snap-back. The click after a press and release
        // with no movement in between does start level 1.
        Play.Click("Canvas/MoveLayer/1");
        Assert.Null(GameLayer.GetInstance());
        Play.Tap(667, 400);
        Play.Wait(0.5f);
        Play.Click("Canvas/MoveLayer/1");
        Assert.NotNull(GameLayer.GetInstance());
        Play.NoErrors();
    }

    [Fact]
    public void CloseAndEscapeReturnToMenu()
    {
        Play.Launch();
        Play.Click("Canvas/MainMenu/1");
        Play.Click("Canvas/CloseButton");
        Assert.NotNull(Play.Find("Canvas/MainMenu"));
        Play.Click("Canvas/MainMenu/1");
        Engine.HoldKey(KeyCode.Escape);
        Play.Frames();
        Assert.NotNull(Play.Find("Canvas/MainMenu"));
        // Escape from level select goes back to the menu and does not quit, unlike Escape on the
        // main menu.
        Assert.False(Engine.IsQuit);
        Play.NoErrors();
    }

    [Fact]
    public void OfflineOpensNetworkDialog()
    {
        Play.Launch();
        // The network is switched off after the launch, so only the press of the level select
        // button sees it.
        Engine.Reachability = NetworkReachability.NotReachable;
        Play.Click("Canvas/MainMenu/1");
        Assert.Equal("Open net,you can view rank", Play.Text("Canvas/TCDlg(Clone)/Text"));
        Play.Click("Canvas/TCDlg(Clone)/YesButton");
        // Yes prints an app-settings URL and closes the dialog, and level select stays open behind
        // it.
        Assert.Contains("OpenURL: app-settings:", Play.Printed());
        Assert.Null(Play.Find("Canvas/TCDlg(Clone)"));
        Assert.NotNull(Play.Find("Canvas/MoveLayer/1"));
        Play.NoErrors();
    }

    private static int Count(string pName)
    {
        Transform pLayer = Play.Find("Canvas/MoveLayer").transform;
        int pNum = 0;
        for (int i = 0; i < pLayer.childCount; i++)
        {
            pNum += pLayer.GetChild(i).name == pName ? 1 : 0;
        }
        return pNum;
    }
}
