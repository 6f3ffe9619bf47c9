/*
 * Plays rounds through the pad and fire buttons and reads GameUI's digit counters, checking
 * movement, ammo, enemy spawns, damage, pickups, stars and losing. Counter finds GameUI's n-th
 * child named "TCNum", and Num joins that counter's digit sprites into a string. MyTank, Kill, Win
 * and Lose are shared helpers; PauseTests also uses Lose and Num. The fire buttons sit at (1147,
 * 175) for ammo A, (995, 159) for B and (1115, 327) for C, and (187, 275) on the pad drives up.
 * Each helper loop is capped by a count, so a round that never ends stops the loop instead of
 * hanging it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    // GameUI's numbers: 0 level, 1 enemies left, 2..4 ammo A..C.
    static Transform Counter(int pIndex)
    {
        Transform pUI = Play.Find("Canvas/GameUI").transform;
        for (int i = 0, k = 0; i < pUI.childCount; i++)
        {
            // k rises only on TCNum children, and the post-increment compares before counting, so
            // with pIndex 2 the third TCNum is returned. With fewer matches the result is null.
            if (pUI.GetChild(i).name == "TCNum" && k++ == pIndex)
            {
                return pUI.GetChild(i);
            }
        }
        return null;
    }

    // A number's digits.
    internal static string Num(int pIndex)
    {
        Transform t = Counter(pIndex);
        string s = "";
        for (int j = 0; j < t.childCount; j++)
        {
            // Each digit image's sprite name, minus its first six characters, supplies that
            // image's digit in child order, so children giving "1" and "3" make "13".
            s += t.GetChild(j).GetComponent<Image>().sprite.name.Substring(6);
        }
        return s;
    }

    internal static Tank MyTank()
    {
        GameObject g = GameLayer.GetInstance().mTank;
        // A destroyed GameObject tests false in Unity, so a dead tank gives null.
        return g ? g.GetComponent<Tank>() : null;
    }

    // Puts the enemy just ahead of the tank (facing up) and fires C, else A, else B, until it dies.
    internal static void Kill(GameObject pEnemy)
    {
        BaseTank pBase = pEnemy.GetComponent<BaseTank>();
        // The BaseTank also tests false once destroyed, which ends the loop; 40 shots is the cap.
        for (int i = 0; i < 40 && pBase; i++)
        {
            // The enemy is put back before every shot because hits knock it away.
            pEnemy.transform.position = MyTank().transform.position + new Vector3(0, 1.2f, 0);
            int[] n = GameUI.GetIntance().mBulletNum;
            if (n[2] > 0)
            {
                Play.Tap(1115, 327);
            }
            else if (n[0] > 0)
            {
                Play.Tap(1147, 175);
            }
            else
            {
                // B is the fallback without checking its count, so when no ammo is left this tap
                // fires nothing.
                Play.Tap(995, 159);
            }
            Play.Frames(3);
        }
    }

    // Turns the tank up and kills every enemy until the game over panel shows; pLastTime: the game time set before the last kill.
    internal static void Win(float pLastTime = -1)
    {
        Play.Tap(187, 275);
        // The loop is capped at 9000 passes, and a pass with no enemy on the field just advances a
        // frame until one spawns.
        for (int i = 0; i < 9000 && Play.Find("Canvas/GameOver(Clone)") == null; i++)
        {
            GameObject e = GameObject.FindGameObjectWithTag("EnemyTank");
            if (e == null)
            {
                Play.Frames();
                continue;
            }
            // When the enemy counter reads 1, the game time is forced to pLastTime before the
            // final kill, so the stars depend on it: Win(71) on level 2 earns 2 stars.
            if (pLastTime >= 0 && Num(1) == "1")
            {
                GameLayer.GetInstance().mGameTimeIndex = pLastTime;
            }
            Kill(e);
        }
    }

    // Waits while the enemies shoot the tank down; returns the lives it had.
    internal static string Lose()
    {
        string s = "";
        for (int i = 0, pLast = -1; i < 12000 && MyTank(); i++)
        {
            // A life value is recorded only when it changes, so "20 15 10 5 " lists each value
            // once; the tank is gone before a 0 could be read.
            if (MyTank().mLifeLeft != pLast)
            {
                pLast = MyTank().mLifeLeft;
                s += pLast + " ";
            }
            Play.Frames();
        }
        Play.Wait(0.6f);
        return s;
    }

    [Fact]
    public void RoundIsDrivenFiredAndWon()
    {
        Play.Launch();
        Play.StartRound(1);
        Engine.MouseDown(new Vector2(187, 275));
        Play.Wait(0.5f);
        Engine.MouseUp(new Vector2(187, 275));
        Play.Frames(3);
        Assert.True(MyTank().transform.position.y > -2);
        Play.Tap(1147, 175);
        // One A shot takes A from 10 to 9, and level 1 starts with 4 enemies.
        Assert.Equal("9", Num(2));
        Assert.Equal("4", Num(1));
        Win();
        Assert.NotNull(Play.Find("Canvas/GameOver(Clone)"));
        Assert.Equal(2, GameDefine.GetGameLevelNum());
        Play.NoErrors();
    }

    [Fact]
    public void PadSteersByTheLargerAxisAndReleaseStops()
    {
        Play.Launch();
        Play.StartRound(1);
        Transform t = MyTank().transform;
        Engine.MouseDown(new Vector2(187, 275));
        Play.Wait(1);
        // A second of pad up takes the tank from y -3 to about 0 with no sideways drift.
        Assert.InRange(t.position.y, -0.3f, 0.1f);
        Assert.Equal(0, t.position.x, 3);
        // From the press point this move is (+100, -80); the horizontal part is larger, so the
        // tank goes right and keeps a rotation of 0.
        Engine.MouseMove(new Vector2(287, 195));
        Play.Wait(0.5f);
        Assert.InRange(t.position.x, 1.2f, 1.6f);
        Assert.Equal(0, t.localEulerAngles.z, 1);
        // The move (-10, -200) is mostly vertical and downward, so the tank goes down.
        Engine.MouseMove(new Vector2(177, 75));
        Play.Wait(0.5f);
        Assert.True(t.position.y < -1);
        Engine.MouseUp(new Vector2(177, 75));
        Play.Frames(3);
        Vector3 p = t.position;
        Play.Wait(0.5f);
        Assert.Equal(p, t.position);
        // A press away from the pad does not move the tank.
        Engine.MouseDown(new Vector2(900, 600));
        Play.Wait(0.5f);
        Assert.Equal(p, t.position);
        Engine.MouseUp(new Vector2(900, 600));
        Play.Tap(87, 175);
        Assert.Equal(180, t.localEulerAngles.z, 1);
        Play.NoErrors();
    }

    [Fact]
    public void FireButtonsSpendTheirOwnAmmoAndEmptyWarns()
    {
        Play.Launch();
        Play.StartRound(1);
        // Round 1 starts with 10 rounds of A, 3 of B and 7 of C.
        Assert.Equal("10 3 7", Num(2) + " " + Num(3) + " " + Num(4));
        Play.Tap(1115, 327);
        Assert.NotNull(Play.Find("Bullet01(Clone)"));
        Play.Tap(995, 159);
        Assert.NotNull(Play.Find("BounceBullet(Clone)"));
        Play.Tap(1147, 175);
        Assert.Equal("9 2 6", Num(2) + " " + Num(3) + " " + Num(4));
        Engine.MouseDown(new Vector2(1147, 175));
        Play.Wait(1);
        Engine.MouseUp(new Vector2(1147, 175));
        Play.Wait(0.5f);
        // Holding A keeps firing until release, taking it from 9 down to 2.
        Assert.Equal("2", Num(2));
        Engine.MouseDown(new Vector2(995, 159));
        Play.Wait(1.1f);
        // Holding B until it is empty shows the collect warning.
        Assert.Equal("0", Num(3));
        Assert.Equal("Please collect Bullet B", Play.Text("Canvas/GameText(Clone)"));
        Engine.MouseUp(new Vector2(995, 159));
        Play.Frames();
        Play.Wait(1.5f);
        // The bounce bullets are gone a second and a half later, and a tap with no B left fires
        // none.
        Assert.Null(Play.Find("BounceBullet(Clone)"));
        Play.Tap(995, 159);
        Assert.Null(Play.Find("BounceBullet(Clone)"));
        Assert.Equal("2 0 6", Num(2) + " " + Num(3) + " " + Num(4));
        // A finger slid off to the left half and lifted there stops firing too.
        Engine.MouseDown(new Vector2(1147, 175));
        Play.Frames();
        Engine.MouseMove(new Vector2(400, 175));
        Play.Frames();
        Engine.MouseUp(new Vector2(400, 175));
        Play.Wait(1);
        Assert.Equal("1", Num(2));
        Play.NoErrors();
    }

    [Theory]
    [InlineData(1, "4", 2)]
    [InlineData(3, "8", 2)]
    [InlineData(6, "15", 3)]
    [InlineData(12, "35", 4)]
    public void EnemiesSpawnByTheLevelsCountAndCap(int pLevel, string pShown, int pCap)
    {
        Play.Launch();
        Play.StartRound(pLevel);
        // Each level sets the enemy count shown and caps how many enemies are on the field at
        // once; for example, level 6 shows 15 with at most 3 alive.
        Assert.Equal(pShown, Num(1));
        // the enemy count is drawn at the other counters' scale
        Assert.Equal(Counter(2).localScale, Counter(1).localScale);
        Play.Wait(4);
        Assert.Equal(pCap, GameObject.FindGameObjectsWithTag("EnemyTank").Length);
        if (pLevel == 1)
        {
            for (int i = 0; i < 3; i++)
            {
                Kill(GameObject.Find("EnemyTank(Clone)"));
                Play.Wait(1);
            }
            // Three kills take the counter from 4 to 1, and at that point no enemy stands on the
            // field.
            Assert.Equal("1", Num(1));
            Assert.Null(GameObject.Find("EnemyTank(Clone)"));
        }
        Play.NoErrors();
    }

    [Fact]
    public void PlayerBulletsHurtAndKnockBackEnemies()
    {
        Play.Launch();
        Play.StartRound(1);
        BaseTank e = GameObject.FindGameObjectWithTag("EnemyTank").GetComponent<BaseTank>();
        int[] pLife = { 15, 10, 0 };
        Vector2[] pButton = { new Vector2(1147, 175), new Vector2(995, 159), new Vector2(1115, 327) };
        for (int i = 0; i < 3; i++)
        {
            // The enemy is placed just above the tank, which starts at (0, -3), on each pass.
            e.transform.position = new Vector3(0, -1.5f, 0);
            Engine.MouseDown(pButton[i]);
            int f = 0;
            // The button is held until the enemy's life drops to this shot's target or 60 frames
            // pass: A leaves 15, B leaves 10 and C kills.
            while (e.mLifeLeft > pLife[i] && f++ < 60)
            {
                Play.Frames();
            }
            Engine.MouseUp(pButton[i]);
            float y = e ? e.transform.position.y : 0;
            Play.Frames(3);
            Assert.Equal(pLife[i], e.mLifeLeft);
            // The enemy was pushed more than 0.4 up, and a destroyed one passes through !e.
            Assert.True(!e || e.transform.position.y > y + 0.4f);
        }
        Play.NoErrors();
    }

    [Fact]
    public void KillsCountDownAndDropPickupsThatRefill()
    {
        Play.Launch();
        Play.StartRound(1);
        Tank t = MyTank();
        string pKinds = "";
        foreach (int pLife in new[] { 18, 4, 20 })
        {
            t.mLifeLeft = pLife;
            Kill(GameObject.FindGameObjectWithTag("EnemyTank"));
            GameObject p = GameObject.Find("EatProp(Clone)");
            // The pickup sprite name's last digit, minus one, gives the kind: 0 to 2 refill ammo A
            // to C, and 3 restores life.
            int k = p.GetComponent<SpriteRenderer>().sprite.name[^1] - '1';
            pKinds += k;
            int pAmmo = k < 3 ? GameUI.GetIntance().mBulletNum[k] : 0;
            t.transform.position = p.transform.position;
            Play.Frames(2);
            Assert.Null(GameObject.Find("EatProp(Clone)"));
            // Ammo kinds add 10 to their count and leave life alone, while the life kind adds 5
            // capped at 20, so 18 becomes 20 and 4 becomes 9.
            Assert.Equal(k < 3 ? pLife : System.Math.Min(pLife + 5, 20), t.mLifeLeft);
            Assert.Equal(k < 3 ? pAmmo + 10 : 0, k < 3 ? GameUI.GetIntance().mBulletNum[k] : 0);
            // The flag sprite shows only after the life pickup.
            Assert.Equal(k == 3, Engine.Show().Contains("sprite=GL_AddFlag"));
            t.transform.position = new Vector3(0, -3, 0);
            Play.Wait(1);
        }
        Assert.Equal("1", Num(1));
        // seed 1: a life pickup, one forced by low life, then ammo A
        Assert.Equal("330", pKinds);
        Play.NoErrors();
    }

    [Fact]
    public void LastKillWinsAndKeepsTheBestStarsByTimePerEnemy()
    {
        Play.Launch();
        Play.StartRound(1);
        Win();
        Assert.Equal(2, GameDefine.GetGameLevelNum());
        // Winning level 1 without forcing the time earns 3 stars and unlocks level 2.
        Assert.Equal(3, GameDefine.GetStarNum(1));
        Play.Wait(2.5f);
        Play.Click("Canvas/GameOver(Clone)/3");
        Play.Frames();
        Win(71);
        Assert.Equal(3, GameDefine.GetGameLevelNum());
        Assert.Equal(2, GameDefine.GetStarNum(2));
        Play.Wait(2.5f);
        Play.Click("Canvas/GameOver(Clone)/2");
        Play.StartRound(2);
        // After replaying level 2 with the last kill at 73, level 2 still shows 2 stars and level
        // 3 stays the highest unlocked.
        Win(73);
        Assert.Equal(3, GameDefine.GetGameLevelNum());
        Assert.Equal(2, GameDefine.GetStarNum(2));
        Play.NoErrors();
    }

    [Fact]
    public void EnemyBulletsTakeTheTanksLifeAndZeroLoses()
    {
        Play.Launch();
        Play.StartRound(1);
        // Each enemy hit takes 5 life from 20, and losing leaves the level at 1 with no stars.
        Assert.Equal("20 15 10 5 ", Lose());
        Assert.NotNull(Play.Find("Canvas/GameOver(Clone)"));
        Assert.NotNull(Play.Find("Rip(Clone)"));
        Assert.Equal(1, GameDefine.GetGameLevelNum());
        Assert.Equal(0, GameDefine.GetStarNum(1));
        Play.NoErrors();
    }
}
