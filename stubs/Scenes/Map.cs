// Stand-in for the level map prefabs GameMap001..024 (one map for every level): 16 x 22.5 world
// units, the camera showing its full width and 9 units of height. The tank starts at (0, -3); from
// the lane x = 0 the pieces are met by driving along y = -3, 6, 8.5, 11, 13.5 or 14.5.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using static Build;

static class Map
{
    public static GameObject Build()
    {
        GameObject m = Obj("GameMap", null, 0, 0, "GameMap");
        Obj("LeftBottom", m, -8, -4.5f);
        Obj("RightTop", m, 8, 18);
        Obj("TankPoint", m, 0, -3);

        GameObject pEnemy = Obj("EnemyManager", m);
        pEnemy.AddComponent<EnemyManager>();
        GameObject pPathTank = Prefabs.EnemyTank<EnemyTank_Path>(Obj("Tank_Path", pEnemy), -7, 17);
        GameObject pPath = Obj("Path", pPathTank);
        float[] pLoop = { 0, 0, 14, 0, 14, -4.5f, 0, -4.5f };
        for (int i = 0; i < 4; i++) Obj((i + 1).ToString(), pPath, pLoop[2 * i], pLoop[2 * i + 1]);
        GameObject pBorn = Obj("TankBornPoint", pEnemy);
        Points(pBorn, "Point", -6, 3, 6, 3, -6, 10, 6, 9);
        Points(Obj("EatPropManager", m).AddComponent<EatPropManager>().gameObject, "Point", -2.5f, -3, 2.5f, -3, 0, 4.5f, 0, 10.5f);

        Wall(m, "Brick", -2, 1.5f, 1, 1);
        Wall(m, "Brick", 2, 1.5f, 1, 1);
        Wall(m, "Ground", -2.5f, 4.5f, 2, 0.5f);
        Wall(m, "Ground", 2.5f, 4.5f, 2, 0.5f);

        // bumped by driving left on y = -3
        GameObject pMine = Spr("Mine", m, -5, -3, "Sprite/GL_Mine01", 0.8f);
        Box(pMine);
        pMine.AddComponent<Mine>();

        // touched by driving right on y = -3 (SprayTrigger at (5, -3))
        GameObject pSpray = Obj("SprayGroups", m, 5, -1.5f);
        for (int i = 1; i <= 3; i++) Spr("Spray" + i, pSpray, i - 2, 0, "Sprite/GL_Spray", 0.6f);
        Box(Spr("SprayTrigger", pSpray, 0, -1.5f, "Sprite/GL_SprayTrigger", 0.8f), 1, 1, true);
        Set(pSpray.AddComponent<SprayGroups>(), "mTimeVar", 0.3f);

        Set(Spr("RotateTriangle", m, -5, 0, "Sprite/GL_Triangle").AddComponent<RotateTriangle>(), "mRoateSpeed", 80f);

        // the ball goes where the screen is tapped; tapped into the zone it falls
        GameObject pZone = Spr("GravityZone", m, 4.5f, 0.8f, "Sprite/GL_GravityZone", 2.5f, 2);
        Box(pZone, 1, 1, true);
        Set(pZone.AddComponent<GravityZone>(), "mGravityScale", 1f);
        GameObject pRocket = Spr("Rocket", m, 6.8f, 0.8f, "Sprite/GL_Rocket");
        Particles(pRocket, 5);
        GameObject pBall = Spr("Ball", pRocket, 0, 0, "Sprite/GL_Ball", 0.5f, 0, "MyBall");
        Circle(pBall);
        Body(pBall);
        pRocket.AddComponent<Rocket>();

        // fires when the tank reaches its last waypoint (0, 1.5) on x = 0
        GameObject pMissile = Spr("MissileBase", m, 6, 3.5f, "Sprite/GL_Missile", 0.5f);
        Circle(pMissile, 0.5f, true);
        MissileBase pBase = pMissile.AddComponent<MissileBase>();
        DOTweenPath pTween = pMissile.AddComponent<DOTweenPath>();
        pTween.wps = new List<Vector3> { new Vector3(3, 2.5f, 0), new Vector3(0, 1.5f, 0) };
        pTween.duration = 1.5f;
        pTween.onComplete.AddPersistentListener(pBase, "MoveOver");

        // bumped by driving left on y = 6; the two pieces then grow leftward from the gear
        GameObject pGears = Obj("GearGroup", m, -5, 6);
        GameObject pGear = Spr("Gear1", pGears, 0, 0, "Sprite/GL_Gear");
        Circle(pGear);
        pGear.AddComponent<Gear>();
        for (int i = 1; i <= 2; i++)
        {
            AnchorObject pAnchor = Spr("AnchorObject" + i, pGears, -0.2f - i, 0, "Sprite/GL_AnchorObject").AddComponent<AnchorObject>();
            Set(pAnchor, "mAnchorType", AnchorType.kAnchorRight);
            Set(pAnchor, "mScaleSpeed", 2f);
        }
        Set(pGears.AddComponent<GearGroup>(), "mExcuteTimeVar", 0.5f);

        // driving right on y = 6 meets the beam from (2, 6) to (6, 6)
        GameObject pLasers = Obj("LaserGroup", m, 4, 6);
        Obj("1", pLasers, -2, 0);
        Obj("2", pLasers, 2, 0);
        LaserGroup pGroup = pLasers.AddComponent<LaserGroup>();
        Set(pGroup, "mShowTime", 1f);
        Set(pGroup, "mUnshowTime", 1f);

        // driving left on y = 8.5 meets its collider (x -3.5 .. -2.5 when full)
        GameObject pMaskGround = Obj("MaskGround", m, -3, 8.5f);
        Spr("Ground", pMaskGround, 0, 0, "Sprite/GL_MaskGround");
        GameObject pAnchorObj = Obj("Anchor", pMaskGround, 0, 0, "Ground");
        Box(pAnchorObj);
        Obj("Mask", pAnchorObj).AddComponent<SpriteMask>();
        Obj("Point", pAnchorObj);
        MaskGround pMask = pMaskGround.AddComponent<MaskGround>();
        Set(pMask, "mShowTime", 1f);
        Set(pMask, "mUnShowTime", 1f);

        GameObject pMaskBody = Spr("MaskBody", m, 3, 8.5f, "Sprite/GL_MaskBody");
        MaskBody pBody = pMaskBody.AddComponent<MaskBody>();
        pBody.mScaleBody = Spr("Body", pMaskBody, 0, 0, "Sprite/GL_MaskBody");
        pBody.mSpriteMask = Obj("Mask", pMaskBody);
        pBody.mSpriteMask.AddComponent<SpriteMask>().sprite = Pic("Sprite/GL_MaskBody");

        // bumped by driving right on y = 11
        GameObject pRotateGun = Spr("RotateGun", m, 4, 11, "Sprite/GL_RotateGun", 1, 1, "Ground");
        Circle(pRotateGun);
        float[] pGuns = { 0.8f, 0, 0, 0.8f, -0.8f, 0, 0, -0.8f };
        for (int i = 0; i < 4; i++) Spr("Gun" + (i + 1), pRotateGun, pGuns[2 * i], pGuns[2 * i + 1], "Sprite/GL_RotateGunGun", 0.4f);
        pRotateGun.AddComponent<RotateGun>();

        GameObject pEnemyGun = Spr("EnemyGun", m, -4, 11, "Sprite/GL_EnemyGun");
        Spr("GunPoint", pEnemyGun, 0.5f, 0, "Sprite/GL_EnemyGunPoint", 0.5f);
        Set(pEnemyGun.AddComponent<EnemyGun>(), "mEnemyBall", Prefabs.Bullet("EnemyBall"));

        // moves between (2, 13.5) and (5, 13.5); bumped by driving right on y = 13.5
        GameObject pMove = Spr("MoveGround", m, 2, 13.5f, "Sprite/GL_MoveGround", 1, 0.5f, "Ground");
        Box(pMove);
        Obj("Point", pMove, 3, 0);
        MoveGround pMoveGround = pMove.AddComponent<MoveGround>();
        Set(pMoveGround, "mStayBeginPointTime", 1f);
        Set(pMoveGround, "mStayEndPointTime", 1f);
        Set(pMoveGround, "mDuration", 2f);

        // head from (-3.5, 15) right to (-1.5, 15), down to 14, left to (-4.5, 14); parts tagged Monster
        // are met by driving left on y = 14.5
        GameObject pSnake = Obj("Snake", m, -3.5f, 15);
        DOTweenPath pSnakePath = pSnake.AddComponent<DOTweenPath>();
        pSnakePath.wps = new List<Vector3> { new Vector3(-1.5f, 15, 0), new Vector3(-1.5f, 14, 0), new Vector3(-4.5f, 14, 0) };
        Snake pSnakeComp = pSnake.AddComponent<Snake>();
        Set(pSnakeComp, "mDoPathTime", 8f);
        Set(pSnakeComp, "mBodyNum", 3);
        return m;
    }

    static void Points(GameObject pParent, string pName, params float[] pXY)
    {
        for (int i = 0; i < pXY.Length / 2; i++) Obj(pName + (i + 1), pParent, pXY[2 * i], pXY[2 * i + 1]);
    }

    static void Wall(GameObject m, string pTag, float x, float y, float w, float h)
    {
        Box(Spr(pTag, m, x, y, "Sprite/GL_" + pTag, w, h, pTag));
    }
}
