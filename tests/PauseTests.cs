/*
 * Checks the pause panel that GameUI's PauseButton spawns. While the panel is open, the tank, the
 * enemy and the game clock hold still and fire taps spend no ammo; Button01 resumes, Button02
 * restarts the level and Button03 returns to the main menu. The panel opens only during live play
 * and only once at a time. Screen points are the pad and fire buttons that RoundTests uses: (187,
 * 275) drives up and (1147, 175) fires ammo A.
 */
using UnityEngine;
using Xunit;

public class PauseTests
{
    const string kPause = "Canvas/PauseGame(Clone)";

    [Fact]
    public void PauseFreezesPlayAndResumeGoesOn()
    {
        Play.Launch();
        Play.StartRound(1);
        Engine.MouseDown(new Vector2(187, 275));
        Play.Wait(2);
        Play.Click("Canvas/GameUI/PauseButton");
        Play.Frames();
        Transform t = GameLayer.GetInstance().mTank.transform;
        Transform e = GameObject.Find("EnemyTank(Clone)").transform;
        Vector3 p = t.position, q = e.position;
        float pTime = GameLayer.GetInstance().mGameTimeIndex;
        // This A tap comes while paused, and the ammo count checked below still reads the round's
        // starting 10, so nothing fired.
        Play.Tap(1147, 175);
        Play.Wait(1);
        Assert.NotNull(Play.Find(kPause));
        Assert.Equal(p, t.position);
        Assert.Equal(q, e.position);
        Assert.Equal(pTime, GameLayer.GetInstance().mGameTimeIndex);
        Assert.Equal(10, GameUI.GetIntance().mBulletNum[0]);
        Play.Click(kPause + "/Button01");
        Play.Frames();
        Assert.Null(Play.Find(kPause));
        Play.Wait(1);
        // The pad was never released, so after resuming the tank keeps going up, by more than 2
        // units in a second.
        Assert.True(t.position.y > p.y + 2);
        Assert.NotEqual(q, e.position);
        Assert.True(GameLayer.GetInstance().mGameTimeIndex > pTime + 0.9f);
        Play.NoErrors();
    }

    [Fact]
    public void PauseOpensOnlyInPlayAndOnce()
    {
        Play.Launch();
        Play.Click("Canvas/MainMenu/1");
        Play.Click("Canvas/MoveLayer/1");
        Play.Frames();
        Play.Click("Canvas/GameUI/PauseButton");
        // The round's opening dialog is still up, so the pause panel does not open yet.
        Assert.Null(Play.Find(kPause));
        Play.Click("Canvas/TCDlg(Clone)/YesButton");
        Play.Click("Canvas/GameUI/PauseButton");
        // A second click while the panel is open adds no panel, since one Button01 click leaves
        // none.
        Play.Click("Canvas/GameUI/PauseButton");
        Play.Click(kPause + "/Button01");
        Play.Frames();
        Assert.Null(Play.Find(kPause));
        RoundTests.Lose();
        Play.Click("Canvas/GameUI/PauseButton");
        Assert.Null(Play.Find(kPause));
        Play.NoErrors();
    }

    [Fact]
    public void RestartReloadsTheLevelAndMenuLeaves()
    {
        Play.Launch();
        Play.StartRound(3);
        Engine.MouseDown(new Vector2(187, 275));
        Play.Wait(1);
        Engine.MouseUp(new Vector2(187, 275));
        Play.Tap(1115, 327);
        Play.Click("Canvas/GameUI/PauseButton");
        Play.Click(kPause + "/Button02");
        Play.Frames();
        // After the restart the tank is back at its start, and the counters read level 3, 8
        // enemies and 13 rounds of ammo C.
        Assert.Equal(new Vector3(0, -3, 0), GameLayer.GetInstance().mTank.transform.position);
        Assert.Equal("3 8 13", RoundTests.Num(0) + " " + RoundTests.Num(1) + " " + RoundTests.Num(4));
        Engine.MouseDown(new Vector2(187, 275));
        Play.Wait(0.5f);
        Assert.True(GameLayer.GetInstance().mTank.transform.position.y > -2);
        Play.Click("Canvas/GameUI/PauseButton");
        Play.Click(kPause + "/Button03");
        Play.Frames();
        // Button03 leaves the round for the main menu.
        Assert.NotNull(Play.Find("Canvas/MainMenu"));
        Play.NoErrors();
    }
}
