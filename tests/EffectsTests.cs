using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class EffectsTests
{
    // What pName shows frame by frame, as runs "name*frames" ("-" for nothing).
    static string Watch(Func<string> pName, int pFrames)
    {
        string s = "", pLast = null;
        int n = 0;
        for (int i = 0; i <= pFrames; i++)
        {
            string m = i < pFrames ? pName() : null;
            if (m != pLast && pLast != null)
            {
                s += pLast + "*" + n + " ";
            }
            n = m == pLast ? n + 1 : 1;
            pLast = m;
            Play.Frames();
        }
        return s.Trim();
    }

    static string Shown(string pPattern)
    {
        Match m = Regex.Match(Engine.Show(), pPattern, RegexOptions.Multiline);
        return m.Success ? m.Groups[1].Value : "-";
    }

    static Vector2 At(string pStart, string pEnd)
    {
        string[] a = Shown("^" + pStart + " \\(([-\\d.]+, [-\\d.]+)\\)" + pEnd).Split(", ");
        return new Vector2(float.Parse(a[0], CultureInfo.InvariantCulture), float.Parse(a[1], CultureInfo.InvariantCulture));
    }

    static string Frames(string pName, int pNum, int pEach)
    {
        string s = "";
        for (int i = 1; i <= pNum; i++)
        {
            s += pName + i.ToString("D2") + "*" + pEach + " ";
        }
        return s;
    }

    [Fact]
    public void ShotAtAWallExplodesOnce()
    {
        Play.Launch();
        Play.StartRound(1);
        GameLayer.GetInstance().mTank.transform.position = new Vector3(2, -3, 0);
        Play.Tap(1147, 175);
        Assert.Matches("^-\\*\\d+ " + Regex.Escape(Frames("GL_BombBo", 6, 3)) + "-\\*20$", Watch(() => Shown("sprite=(GL_BombBo\\d+)"), 57));
        Play.NoErrors();
    }

    [Fact]
    public void BombFlagsPickTheirFramesAndOthersShowNothing()
    {
        Play.Launch();
        Play.StartRound(1);
        string[] pNames = { "Boom01_", "GL_NewBomb04_", "GL_BombBo" };
        int[] pNums = { 25, 23, 6 }, pEach = { 2, 2, 3 };
        for (int i = 0; i < 3; i++)
        {
            GameDefine.CreateBomb(i + 1, new Vector3(3, 3, 0));
            Assert.Equal(Frames(pNames[i], pNums[i], pEach[i]) + "-*5", Watch(() => Shown("^New Game Object \\(3.00, 3.00\\) sprite=(\\w+)"), pNums[i] * pEach[i] + 5));
        }
        string s = Engine.Show();
        GameDefine.CreateBomb(0, Vector3.zero);
        GameDefine.CreateBomb(5, Vector3.zero);
        Assert.Equal(s, Engine.Show());
        Play.NoErrors();
    }

    [Fact]
    public void AnimationsLoopStopOrRemoveAndWaitInPause()
    {
        Play.Launch();
        Play.StartRound(1);
        GameObject[] g = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            g[i] = TCAnimate.CreateAnimate(Vector3.zero, "Animate/Fire", 3, 0.1f, i == 1 ? 2 : 0, "BombLayer", i == 2, 1);
        }
        string[] s = new string[3];
        for (int f = 0; f < 60; f++)
        {
            for (int i = 0; i < 3; i++)
            {
                s[i] += g[i] ? g[i].GetComponent<SpriteRenderer>().sprite.name[^1] : '-';
            }
            Play.Frames();
        }
        string c = "111111222222333333";
        Assert.Equal((c + c + c + c).Substring(0, 60), s[0]);
        Assert.Matches("^" + c + c + "(.)\\1{23}$", s[1]);
        Assert.Equal(c + new string('-', 42), s[2]);
        Play.Click("Canvas/GameUI/PauseButton");
        string n = g[0].GetComponent<SpriteRenderer>().sprite.name;
        Play.Wait(1);
        Assert.Equal(n, g[0].GetComponent<SpriteRenderer>().sprite.name);
        Play.NoErrors();
    }

    [Fact]
    public void HurtNumberAndWarningFlyUpThenGo()
    {
        Play.Launch();
        Play.StartRound(1);
        Tank t = RoundTests.MyTank();
        Engine.MouseDown(new Vector2(87, 175));
        for (int i = 0; i < 600 && t.mLifeLeft == 20; i++)
        {
            Play.Frames();
        }
        Engine.MouseUp(new Vector2(87, 175));
        Vector2 n = At("TCNum", "\\n +5 .* sprite=WorldNum_5"), m = At("New Game Object", " sprite=GL_PlusFlag");
        Assert.Equal(t.transform.position.x, n.x, 0.03);
        Assert.Equal(t.transform.position.y, n.y, 0.03);
        Assert.Equal(n.y, m.y, 0.01);
        Assert.True(m.x < n.x - 0.2f);
        Play.Wait(0.5f);
        Assert.Equal(n.y + 0.5f, At("TCNum", "").y, 0.02);
        Play.Wait(0.55f);
        Assert.Equal("-", Shown("^(TCNum|New Game Object .* sprite=GL_PlusFlag)"));
        for (int i = 0; i < 4; i++)
        {
            Play.Tap(995, 159);
        }
        Transform w = Play.Find("Canvas/GameText(Clone)").transform;
        float y = w.localPosition.y;
        Play.Wait(0.5f);
        Assert.Equal(y + 50, w.localPosition.y, 0);
        Play.Wait(0.55f);
        Assert.Null(Play.Find("Canvas/GameText(Clone)"));
        Play.NoErrors();
    }

    // Waits for the first pName to show, then checks it lasts pLife seconds at pAt.
    static void Lasts(string pName, float pLife, Vector3 pAt)
    {
        GameObject g = null;
        for (int i = 0; i < 300 && !g; i++)
        {
            Play.Frames();
            g = Play.Find(pName);
        }
        Assert.True(Vector3.Distance(pAt, g.transform.position) < 0.01f);
        Play.Wait(pLife - 0.05f);
        Assert.True(g);
        Play.Wait(0.1f);
        Assert.False(g);
    }

    [Fact]
    public void SprayAndFireworksParticlesGoAfterTheirDuration()
    {
        Play.Launch();
        Play.StartRound(1);
        Engine.MouseDown(new Vector2(287, 175));
        Lasts("SprayParticle(Clone)", 1, new Vector3(4, -1.5f, 0));
        Engine.MouseUp(new Vector2(287, 175));
        RoundTests.MyTank().transform.position = new Vector3(0, -3, 0);
        RoundTests.Win();
        Lasts("Fireworks(Clone)", 2, new Vector3(0, 4.5f, 0));
        Play.NoErrors();
    }
}
