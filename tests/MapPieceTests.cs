/*
 * Starts a level 1 round with the enemy tanks removed, so only the map's own pieces act. It then
 * drives the player tank by holding screen pad points and samples scales, angles, positions and
 * sprite names frame by frame. Timings are counted in frames, and ranges allow a frame or two of
 * slack. Engine.Show is searched as text lines that give an object's name, its position and its
 * sprite. Life values start from the 20 an unhurt tank has. Missiles and grenades are created
 * directly through their static factories, and extra enemies come from the GameRes prefab.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapPieceTests
{
    /// <summary>
    /// The four pad points sit 100 pixels up, down, left and right of (187, 175).
    /// </summary>
    static readonly Vector2 kUp = new Vector2(187, 275), kDown = new Vector2(187, 75), kLeft = new Vector2(87, 175), kRight = new Vector2(287, 175);

    // A level 1 round with the enemy tanks gone and none to come, so only the map pieces act.
    static BaseTank Round()
    {
        Play.Launch();
        Play.StartRound();
        // The spawner is turned off before the tanks are destroyed so that no new ones come. Unity
        // destroys objects only at the end of a frame, so the list is cleared and one frame is
        // run.
        EnemyManager.GetIntance().enabled = false;
        foreach (GameObject pEnemy in GameLayer.GetInstance().mEnemyTankList)
        {
            Object.Destroy(pEnemy);
        }
        GameLayer.GetInstance().mEnemyTankList.Clear();
        Play.Frames();
        return GameLayer.GetInstance().mTank.GetComponent<BaseTank>();
    }

    static BaseTank Enemy(float pX, float pY)
    {
        return Object.Instantiate(GameRes.GetInstance().mEnemyTank, new Vector3(pX, pY, 0), Quaternion.identity).GetComponent<BaseTank>();
    }

    static void Drive(Vector2 pPad, float pSeconds)
    {
        Engine.MouseDown(pPad);
        Play.Wait(pSeconds);
        Engine.MouseUp(pPad);
        Play.Frames();
    }

    static GameObject Piece(string pPath)
    {
        return Play.Find("GameMap/" + pPath);
    }

    static float Z(string pPath)
    {
        float pZ = Piece(pPath).transform.localEulerAngles.z;
        // Maps angles above 180 to negative ones, such as 350 to -10, so sweeps around 0 compare
        // as numbers.
        return pZ > 180 ? pZ - 360 : pZ;
    }

    static string Pic(GameObject pObject)
    {
        return pObject.GetComponent<SpriteRenderer>().sprite.name;
    }

    static List<float> Sample(int pFrames, System.Func<float> pValue)
    {
        // Each value is read before its frame runs, so the first entry is the state before any
        // sampled frame.
        List<float> pList = new List<float>();
        for (int i = 0; i < pFrames; i++)
        {
            pList.Add(pValue());
            Play.Frames();
        }
        return pList;
    }

    static void Near(float pX, float pY, Vector3 pAt, float pWithin = 0.05f)
    {
        Assert.True(Vector2.Distance(new Vector2(pX, pY), pAt) < pWithin, pAt + " is not at " + pX + ", " + pY);
    }

    [Fact]
    public void LaserBeamGrowsStaysShrinksRestartsAndHurtsTheTankOnce()
    {
        BaseTank pTank = Round();
        // -1 marks a frame with no beam.
        List<float> pScale = Sample(480, () =>
        {
            GameObject pBeam = Play.Find("Laser(Clone)");
            return pBeam ? pBeam.transform.localScale.x : -1;
        });
        Assert.Equal(4, pScale.Max());
        // The beam reaches full scale 4 near frame 160 and stays there for about 60 frames. Then
        // it is gone for about 60 frames and is back by frame 480.
        Assert.InRange(pScale.IndexOf(4), 155, 165);
        Assert.InRange(pScale.Count(s => s == 4), 58, 63);
        Assert.InRange(pScale.Count(s => s < 0), 58, 63);
        Assert.True(pScale.Last() > 0);
        pTank.transform.position = new Vector3(5, 5.2f, 0);
        Play.Wait(2.5f);
        Drive(kUp, 0.3f);
        Drive(kDown, 0.15f);
        Drive(kUp, 0.3f);
        // The tank is driven up, down and up across the beam, but loses only 3 life, going from 20
        // to 17.
        Assert.Equal(17, pTank.mLifeLeft);
        Play.NoErrors();
    }

    [Fact]
    public void LaserChainGrowsSegmentBySegmentAndShrinksInReverse()
    {
        Round();
        GameObject pChain = new GameObject("Chain");
        for (int i = 1; i <= 3; i++)
        {
            GameObject pPoint = new GameObject(i.ToString());
            pPoint.transform.SetParent(pChain.transform);
            // Points 1 to 3 are placed at (-7, -1.5), (-5, -1.5) and (-5, 0.5). LaserGroup is
            // added only after the children exist.
            pPoint.transform.position = new Vector3(i == 1 ? -7 : -5, i == 3 ? 0.5f : -1.5f, 0);
        }
        pChain.AddComponent<LaserGroup>();
        List<string> pSeen = new List<string>();
        for (int i = 0; i < 500; i++)
        {
            Play.Frames();
            // Objects that have no tag have the tag "Untagged". Keeping x below 0 keeps the beams
            // near the chain's points.
            IEnumerable<Transform> pBeams = GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == "Laser(Clone)" && g.transform.position.x < 0).Select(g => g.transform);
            // Each state lists the beams' x values, with "full" added at scale 2. A state is
            // recorded only when it changes.
            string pNow = string.Join(" ", pBeams.Select(t => t.position.x + (t.localScale.x == 2 ? "full" : "")));
            if (pSeen.LastOrDefault() != pNow)
            {
                pSeen.Add(pNow);
            }
        }
        Assert.Equal(new[] { "-7", "-7full", "-7full -5", "-7full -5full", "-7full -5", "-7", "", "-7" }, pSeen);
        Play.NoErrors();
    }

    [Fact]
    public void MineArmedByTheTankBlinksFasterThenBlowsUpNearIt()
    {
        BaseTank pTank = Round();
        GameObject pMine = Piece("Mine");
        Drive(kLeft, 1.6f);
        // 1.6 s of driving left brings the tank to the mine, and the mine's sprite changes to
        // GL_Mine02.
        Assert.Equal("GL_Mine02", Pic(pMine));
        List<int> pFlips = new List<int>();
        string pLast = Pic(pMine);
        for (int i = 0; pMine && i < 300; i++)
        {
            Play.Frames();
            if (pMine && Pic(pMine) != pLast)
            {
                pLast = Pic(pMine);
                pFlips.Add(i);
            }
        }
        // The frame gaps between sprite flips shrink from about 18 to about 13 at the seventh gap
        // and about 7 at the eleventh.
        List<int> pGaps = pFlips.Skip(1).Select((f, i) => f - pFlips[i]).ToList();
        Assert.InRange(pGaps[0], 17, 19);
        Assert.InRange(pGaps[6], 12, 14);
        Assert.InRange(pGaps[10], 6, 8);
        Assert.False(pMine);
        // The blast takes 5 life, from 20 to 15, and its sprite is drawn at (-5, -3).
        Assert.Equal(15, pTank.mLifeLeft);
        Assert.Contains("(-5.00, -3.00) sprite=GL_BombBo", Engine.Show());
        Play.NoErrors();
    }

    [Fact]
    public void MineHurtsOnlyWithinThreeUnits()
    {
        foreach (float pX in new[] { -2.1f, -1.9f })
        {
            BaseTank pTank = Round();
            Drive(kLeft, 1.6f);
            pTank.transform.position = new Vector3(pX, -3, 0);
            Play.Wait(3);
            Assert.False(Piece("Mine"));
            // The mine is taken to sit at (-5, -3), so x -2.1 puts the tank 2.9 away and it is
            // hurt, while -1.9 puts it 3.1 away and it is not.
            Assert.Equal(pX < -2 ? 15 : 20, pTank.mLifeLeft);
        }
        Play.NoErrors();
    }

    [Fact]
    public void MissileBaseWaitsForTheTankThenFliesItsPathAndBlowsUp()
    {
        foreach (bool pStop in new[] { false, true })
        {
            BaseTank pTank = Round();
            GameObject pMissile = Piece("MissileBase");
            Engine.MouseDown(kUp);
            // A y below -999 keeps the missile parked. The loop runs until it moves or 120 frames
            // pass.
            for (int i = 0; i < 120 && pMissile.transform.position.y < -999; i++)
            {
                Play.Frames();
            }
            Assert.InRange(pTank.transform.position.y, 1.25f, 1.75f);
            Near(6, 3.5f, pMissile.transform.position, 0.1f);
            if (pStop)
            {
                Engine.MouseUp(kUp);
            }
            Play.Wait(1.5f);
            Assert.False(pMissile);
            // If the tank keeps driving, it keeps its 20 life and a blast is drawn at (0, 1.5). If
            // it stops, it loses 5 and that blast line is not drawn.
            Assert.Equal(pStop ? 15 : 20, pTank.mLifeLeft);
            Assert.Equal(!pStop, Engine.Show().Contains("(0.00, 1.50) sprite=GL_NewBomb04"));
        }
        Play.NoErrors();
    }

    [Fact]
    public void HomingMissileFliesViaTheMidpointFollowsItsTargetAndBlowsOnIt()
    {
        BaseTank pTank = Round();
        // The missile starts at (6, -3), has its midpoint at (3, 0) and follows the tank, and it
        // is added to the tank's list of missiles following it.
        GameObject pMissile = Missile.CreateMissile(new Vector3(6, -3, 0), new Vector3(3, 0, 0), pTank.gameObject, true);
        Assert.Contains(pMissile, pTank.mFollowMissileList);
        Engine.MouseDown(kLeft);
        float pMid = 99;
        for (int i = 0; pMissile && i < 300; i++)
        {
            if (i == 42)
            {
                // The tank stops at frame 42, so the missile has to reach a target that was moving
                // and then stopped.
                Engine.MouseUp(kLeft);
            }
            pMid = System.Math.Min(pMid, Vector2.Distance(pMissile.transform.position, new Vector2(3, 0)));
            Play.Frames();
        }
        // Coming within 0.1 of (3, 0) shows that the path went through the midpoint.
        Assert.True(pMid < 0.1f);
        Assert.False(pMissile);
        Assert.Empty(pTank.mFollowMissileList);
        Assert.Equal(15, pTank.mLifeLeft);
        BaseTank pEnemy = Enemy(-5, 3);
        pMissile = Missile.CreateMissile(new Vector3(5, 3, 0), new Vector3(0, 6, 0), pEnemy.gameObject, false);
        for (int i = 0; pMissile && i < 300; i++)
        {
            Play.Frames();
        }
        // This missile takes 10 life from the enemy, from 20 to 10, and leaves the enemy's list
        // empty.
        Assert.Equal(10, pEnemy.mLifeLeft);
        Assert.Empty(pEnemy.mFollowMissileList);
        Play.NoErrors();
    }

    [Fact]
    public void RotatingGunTurnsAndFiresOnlyWhileOnCamera()
    {
        BaseTank pTank = Round();
        pTank.transform.position = new Vector3(0, 9.5f, 0);
        // While the camera is at or below y 7, the gun keeps angle 0 and fires nothing.
        for (int i = 0; i < 600 && Camera.main.transform.position.y <= 7; i++)
        {
            Assert.Equal(0, Z("RotateGun"));
            Assert.Empty(GameObject.FindGameObjectsWithTag("Bullet"));
            Play.Frames();
        }
        Play.Wait(0.5f);
        Assert.InRange(Z("RotateGun"), 45, 55);
        GameObject pBullet = null;
        for (int i = 0; i < 30 && pBullet == null; i++)
        {
            Play.Frames();
            pBullet = GameObject.FindGameObjectWithTag("Bullet");
        }
        Vector2 pOut = pBullet.transform.position - new Vector3(4, 11, 0);
        // The bullet appears 0.7 to 0.9 away from (4, 11), and its velocity points the same way as
        // that offset.
        Assert.InRange(pOut.magnitude, 0.7f, 0.9f);
        Vector2 pSpeed = pBullet.GetComponent<Rigidbody2D>().velocity;
        Assert.True(Vector2.Distance(pOut.normalized, pSpeed.normalized) < 0.01f);
        pTank.transform.position = new Vector3(0, -3, 0);
        Play.Wait(4);
        float pAngle = Z("RotateGun");
        Play.Wait(2);
        // With the tank back down, the angle does not change over 2 s and no bullets exist.
        Assert.Equal(pAngle, Z("RotateGun"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bullet"));
        Play.NoErrors();
    }

    [Fact]
    public void EnemyGunSweepsAndTriangleTurnsAtTheirSpeeds()
    {
        Round();
        float pGun = Z("EnemyGun/GunPoint"), pTriangle = Z("RotateTriangle");
        Play.Wait(1);
        Assert.InRange(Z("EnemyGun/GunPoint") - pGun, 29.5f, 30.5f);
        // In 1 s the gun turns about 30 degrees and the triangle about 80.
        Assert.InRange(Z("RotateTriangle") - pTriangle, 79, 81);
        List<float> pSweep = Sample(780, () => Z("EnemyGun/GunPoint"));
        Assert.InRange(pSweep.Max(), 90, 90.6f);
        // Over 780 frames the gun sweeps to about 90 and about -90, and not past 90.6 either way.
        Assert.InRange(pSweep.Min(), -90.6f, -90);
        Play.NoErrors();
    }

    [Fact]
    public void SnakeHeadRunsItsPathPartsFollowAndEachTouchHurts()
    {
        BaseTank pTank = Round();
        // Index 0 is treated as the head, and array order as the order of the chain.
        GameObject[] pParts = GameObject.FindGameObjectsWithTag("Monster");
        HashSet<string> pBodySprites = new HashSet<string>(), pHeadSprites = new HashSet<string>();
        for (int i = 0; i < 510; i++)
        {
            Play.Frames();
            pBodySprites.Add(Pic(pParts[2]));
            pHeadSprites.Add(Pic(pParts[0]));
            for (int j = 1; j < 5; j++)
            {
                // Each part keeps 0.45 to 0.52 from the part in front of it in every frame.
                Assert.InRange(Vector2.Distance(pParts[j].transform.position, pParts[j - 1].transform.position), 0.45f, 0.52f);
            }
        }
        Near(-4.5f, 14, pParts[0].transform.position);
        Assert.InRange(System.Math.Abs(Z("Snake/SnakeHead(Clone)")), 170, 180);
        // After 510 frames the head is at (-4.5, 14) facing about 180 degrees, with the next part
        // 0.5 behind it at (-4, 14).
        Near(-4, 14, pParts[1].transform.position);
        Assert.Equal(new[] { "SnakeHead" }, pHeadSprites);
        Assert.Superset(new HashSet<string> { "SnakeBody01", "SnakeBody02" }, pBodySprites);
        pTank.transform.position = new Vector3(-1.5f, 14.5f, 0);
        Drive(kLeft, 0.3f);
        Assert.Equal(14, pTank.mLifeLeft);
        // Driving into the snake costs 6 life, from 20 to 14, and the monster count drops from 5
        // to 3, two parts gone.
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Monster").Length);
        Play.NoErrors();
    }

    [Fact]
    public void MovingAndMaskedPiecesRunTheirCycles()
    {
        Round();
        List<float> pGround = new List<float>(), pBody = new List<float>();
        List<float> pMove = Sample(420, () =>
        {
            pGround.Add(Piece("MaskGround/Anchor").transform.localScale.x);
            float pFill = Piece("MaskBody/Body").transform.localScale.y;
            // The mask's y scale and the body's always add up to 1.
            Assert.Equal(1 - pFill, Piece("MaskBody/Mask").transform.localScale.y, 4);
            pBody.Add(pFill);
            // MoveGround stays at y 13.5. x is rounded to 3 places so that the stops count as
            // exactly 2 or 5.
            Assert.Equal(13.5f, Piece("MoveGround").transform.position.y);
            return (float)System.Math.Round(Piece("MoveGround").transform.position.x, 3);
        });
        Assert.Equal(2, pMove.Min());
        Assert.InRange(pMove.Count(x => x == 5), 58, 62);
        // Over 420 frames it rests about 60 frames at x 5 and about 240 between 2 and 5.
        Assert.InRange(pMove.Count(x => x > 2 && x < 5), 236, 244);
        Assert.InRange(pGround.Count(s => s == 0), 59, 62);
        Assert.InRange(pGround.Count(s => s == 1), 59, 62);
        // The anchor spends about 60 frames at scale 0 and 60 at scale 1, and reaches 0 first.
        Assert.True(pGround.IndexOf(0) < pGround.IndexOf(1));
        Assert.InRange(pBody.Max(), 0.95f, 0.967f);
        // The body fill stays between about 0.09 and 0.96.
        Assert.InRange(pBody.Min(), 0.083f, 0.1f);
        Play.NoErrors();
    }

    [Fact]
    public void GearTurnsNinetyWhenBumpedThenAnchorObjectsGrowInTurn()
    {
        BaseTank pTank = Round();
        Transform pFirst = Piece("GearGroup/AnchorObject1").transform, pSecond = Piece("GearGroup/AnchorObject2").transform;
        Play.Wait(1);
        // With no bump the gear stays at 0 and the first anchor object does not grow.
        Assert.Equal(0, Z("GearGroup/Gear1"));
        Assert.Equal(0, pFirst.localScale.x);
        pTank.transform.position = new Vector3(-3, 6, 0);
        Engine.MouseDown(kLeft);
        for (int i = 0; i < 240; i++)
        {
            Play.Frames();
            Assert.InRange(Z("GearGroup/Gear1"), 0, 90.9f);
            // The second object grows only once the first is full, and the first only once the
            // gear has reached 90.
            Assert.True(pSecond.localScale.x == 0 || pFirst.localScale.x == 1);
            Assert.True(pFirst.localScale.x == 0 || Z("GearGroup/Gear1") >= 90);
            // position plus half the scale is fixed, so each object grows leftward from a fixed
            // right edge: the first at -5.7, with its center at -6.2 when full.
            Assert.Equal(-5.7f, pFirst.position.x + pFirst.localScale.x / 2, 3);
            Assert.Equal(-6.7f, pSecond.position.x + pSecond.localScale.x / 2, 3);
        }
        Assert.Equal(1, pSecond.localScale.x);
        Play.NoErrors();
    }

    [Fact]
    public void RocketSendsTheBallToATapAndTheZoneGivesItGravity()
    {
        Round();
        Rigidbody2D pBall = Piece("Rocket/Ball").GetComponent<Rigidbody2D>();
        Play.Tap(1042, 442);
        Play.Wait(0.4f);
        // After the first tap the ball's gravityScale reads 1.
        Assert.Equal(1, pBall.gravityScale);
        Play.Tap(1200, 600);
        Play.Wait(0.5f);
        Near(4.5f, 0.8f, pBall.transform.position);
        Play.Wait(0.5f);
        Assert.True(pBall.transform.position.y < -1);
        // After the second tap the ball passes (4.5, 0.8) at 0.5 s, drops below -1 by 1 s, and
        // then reads 0.01.
        Assert.Equal(0.01f, pBall.gravityScale);
        Play.Tap(1200, 600);
        Play.Wait(0.95f);
        // A third tap sends it to (6.39, 2.7) in 0.95 s.
        Near(6.39f, 2.7f, pBall.transform.position);
        Play.NoErrors();
    }

    [Fact]
    public void SprayJetsFireOneByOneOnceTheTriggerIsTouched()
    {
        Round();
        Play.Wait(1);
        // Before the trigger is touched, no jets are drawn.
        Assert.DoesNotContain("SprayParticle", Engine.Show());
        Engine.MouseDown(kRight);
        List<string> pJets = new List<string>();
        List<int> pFrames = new List<int>();
        for (int i = 0; i < 300; i++)
        {
            Play.Frames();
            foreach (string pJet in Engine.Show().Split('\n').Where(l => l.StartsWith("SprayParticle") && !pJets.Contains(l)))
            {
                pJets.Add(pJet);
                pFrames.Add(i);
            }
        }
        // Substring(21) removes the name part of the line, leaving its position. The three jets
        // fire at x 4, 5 and 6, about 18 frames apart, and are all gone by frame 300.
        Assert.Equal(new[] { "(4.00, -1.50)", "(5.00, -1.50)", "(6.00, -1.50)" }, pJets.Select(j => j.Substring(21)));
        Assert.InRange(pFrames[1] - pFrames[0], 17, 19);
        Assert.InRange(pFrames[2] - pFrames[1], 17, 19);
        Assert.DoesNotContain("SprayParticle", Engine.Show());
        Play.NoErrors();
    }

    [Fact]
    public void PlayersGrenadeBlowsAtOnceOnAnEnemyAndHurtsEnemiesNearby()
    {
        BaseTank pTank = Round();
        BaseTank pHit = Enemy(-1.5f, -3), pNear = Enemy(-1.5f, -1.2f), pFar = Enemy(1.2f, -1.8f);
        Grenade.CreateGrenade(false, new Vector3(-1, 0, 0), new Vector3(-0.6f, -3, 0), pTank.gameObject);
        Play.Frames(6);
        Assert.Null(Play.Find("Grenade(Clone)"));
        // Within 6 frames the grenade blows on the enemy it hits. That enemy and the one nearby
        // lose 5 life, while the far enemy and the tank that threw it keep 20.
        Assert.Equal(new[] { 15, 15, 20, 20 }, new[] { pHit.mLifeLeft, pNear.mLifeLeft, pFar.mLifeLeft, pTank.mLifeLeft });
        Play.Wait(0.3f);
        // The blast pushes the hit enemy left of x -3.5 within 0.3 s.
        Assert.True(pHit.transform.position.x < -3.5f);
        Play.NoErrors();
    }

    [Fact]
    public void GrenadeFuseIsShortenedByATouchAndAnEnemysGrenadeHurtsTheTank()
    {
        BaseTank pTank = Round();
        Grenade.CreateGrenade(false, new Vector3(0, 1, 0), new Vector3(0, -2.4f, 0), pTank.gameObject);
        Play.Wait(0.8f);
        Assert.NotNull(Play.Find("Grenade(Clone)"));
        Play.Wait(0.1f);
        // A grenade that touches nothing is still there at 0.8 s and gone by 0.9 s.
        Assert.Null(Play.Find("Grenade(Clone)"));
        Grenade.CreateGrenade(false, new Vector3(1, 0, 0), new Vector3(0, 1.5f, 0), pTank.gameObject);
        Play.Wait(0.4f);
        // This one is gone within 0.4 s, sooner than the 0.8 s of the one before.
        Assert.Null(Play.Find("Grenade(Clone)"));
        BaseTank pEnemy = Enemy(-6, -1);
        pEnemy.enabled = false;
        Grenade.CreateGrenade(true, new Vector3(1, 0, 0), new Vector3(-2, -3, 0), pEnemy.gameObject);
        Play.Wait(0.5f);
        // With true as its first argument, the grenade hurts the player tank, from 20 to 15. The
        // enemy is disabled so that it neither moves nor shoots during the wait.
        Assert.Equal(15, pTank.mLifeLeft);
        Play.NoErrors();
    }
}
