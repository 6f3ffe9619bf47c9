// Stand-in for the Unity prefabs and sprites that GameRes holds from the inspector: enemy tank,
// bullets, grenade, life bar, pause overlay, game over panel, pickup, snake parts, tiles, text,
// rip and laser.
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class Prefabs
{
    public static void FillGameRes(GameRes r)
    {
        r.mLaser = Engine.BuildPrefab(Laser);
        r.mLifeBar = Engine.BuildPrefab(LifeBar);
        r.mRip = Engine.BuildPrefab(() => Spr("Rip", null, 0, 0, "Sprite/GL_Rip"));
        r.mGameText = Engine.BuildPrefab(() => Txt("GameText", null, 0, 0, "", 500, 60));
        r.mPauseObject = Engine.BuildPrefab(Pause);
        r.mGameOverObject = Engine.BuildPrefab(GameOver);
        r.mEatPropObject = Engine.BuildPrefab(() =>
        {
            GameObject g = Spr("EatProp", null, 0, 0, "Sprite/GL_EatProp01", 0.6f);
            Box(g, 1, 1, true);
            g.AddComponent<EatProp>();
            return g;
        });
        r.mSnakeHead = Engine.BuildPrefab(() => SnakePart("SnakeHead", SnakeType.kHead));
        r.mSnakeBody = Engine.BuildPrefab(() => SnakePart("SnakeBody", SnakeType.kBody));
        r.mSnakeTail = Engine.BuildPrefab(() => SnakePart("SnakeTail", SnakeType.kTail));
        r.mGroundBkObject = Engine.BuildPrefab(() => Spr("GroundBk", null, 0, 0, "Sprite/GameBk"));
        r.mNewBrickObject = Engine.BuildPrefab(() => { GameObject g = Spr("NewBrick", null, 0, 0, "Sprite/NewBrick01", 1, 1, "NewBrick"); Box(g); return g; });
        r.mMine01 = Pic("Sprite/GL_Mine01");
        r.mMine02 = Pic("Sprite/GL_Mine02");
        r.mSnakeSpriteBody01 = Pic("Sprite/Snake/SnakeBody01");
        r.mSnakeSpriteBody02 = Pic("Sprite/Snake/SnakeBody02");
        r.mEnemyTank = Engine.BuildPrefab(() => EnemyTank<RotateTank>(null, 0, 0));
        r.mBullet01 = Engine.BuildPrefab(() => Bullet("Bullet01"));
        r.mBounceBulletObject = Engine.BuildPrefab(() => Bullet("BounceBullet"));
        r.mGrenadeObject = Engine.BuildPrefab(() =>
        {
            GameObject g = Spr("Grenade", null, 0, 0, "Sprite/GL_Grenade", 0.3f);
            Body(g);
            Circle(g);
            g.AddComponent<Grenade>();
            return g;
        });
    }

    // An enemy tank: hull, "Tower" and "Tower/Gun" (the gun rests 0.298 ahead), solid body.
    public static GameObject EnemyTank<T>(GameObject pParent, float x, float y) where T : RotateTank
    {
        GameObject g = Spr("EnemyTank", pParent, x, y, "Sprite/Tank/Tank02_01", 1, 1, "EnemyTank");
        Body(g);
        Box(g, 0.9f, 0.9f);
        Spr("Gun", Spr("Tower", g, 0, 0, "Sprite/Tank/Tank02_02"), 0.298f, 0, "Sprite/Tank/Tank02_03");
        g.AddComponent<T>();
        return g;
    }

    public static GameObject Bullet(string pName)
    {
        GameObject g = Spr(pName, null, 0, 0, "Sprite/" + pName, 0.2f, 0.2f, "Bullet");
        Body(g);
        Circle(g);
        g.AddComponent<Bullet>();
        return g;
    }

    static GameObject Laser()
    {
        GameObject g = Obj("Laser");
        Box(g);
        Spr("Laser", g, 0, 0, "Sprite/GL_Laser");
        g.AddComponent<Laser>();
        return g;
    }

    static GameObject LifeBar()
    {
        GameObject g = Obj("LifeBar");
        g.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(100, 12) { name = "LifeBarFrame" }, new Rect(0, 0, 100, 12), new Vector2(0.5f, 0.5f));
        Obj("Life", g).AddComponent<SpriteRenderer>();
        LifeBar b = g.AddComponent<LifeBar>();
        Set(b, "mTextureRed", new Texture2D(100, 12) { name = "LifeRed" });
        Set(b, "mTextureGreen", new Texture2D(100, 12) { name = "LifeGreen" });
        return g;
    }

    static GameObject SnakePart(string pName, SnakeType pType)
    {
        GameObject g = Spr(pName, null, 0, 0, "Sprite/Snake/" + pName, 0.5f, 0.5f, "Monster");
        Body(g, RigidbodyType2D.Kinematic);
        Circle(g, 0.5f, true);
        if (pType != SnakeType.kTail) g.AddComponent<HingeJoint2D>();
        Set(g.AddComponent<SnakePart>(), "mSnakeType", pType);
        return g;
    }

    static GameObject Pause()
    {
        GameObject g = Img("PauseGame", null, 0, 0, "Sprite/NewUI/Pause/P_Bk", Screen.width, Screen.height);
        Img("Pause", g, 0, 170, "Sprite/NewUI/Pause/P_Pause", 300, 100);
        Btn("Button01", g, 0, 20, "Sprite/NewUI/Pause/P_Resume", 260, 90);
        Btn("Button02", g, 0, -100, "Sprite/NewUI/Pause/P_Restart", 260, 90);
        Btn("Button03", g, 0, -220, "Sprite/NewUI/Pause/P_Menu", 260, 90);
        return g;
    }

    static GameObject GameOver()
    {
        GameObject g = Img("GameOver", null, 0, 0, "Sprite/NewUI/GameOver/GO_Bk", Screen.width, Screen.height);
        Img("Win", g, 0, 190, "Sprite/NewUI/GameOver/GO_Result", 400, 140);
        Img("Rank", g, -120, 40, "Sprite/NewUI/GameOver/GO_Rank_EN", 200, 60);
        Txt("RankNum", g, 120, 40, "", 200, 60);
        Img("NoNet", g, 120, 40, "Sprite/NewUI/GameOver/GO_NoNet_EN", 240, 60);
        Img("AboutRank", g, 0, -50, "Sprite/NewUI/GameOver/GO_AboutRank_EN", 500, 50);
        Btn("1", g, -260, -210, "Sprite/NewUI/GameOver/GO_RankButton", 180, 90);
        Btn("2", g, 0, -210, "Sprite/NewUI/GameOver/GO_MenuButton", 180, 90);
        Btn("3", g, 260, -210, "Sprite/NewUI/GameOver/GO_ReplayButton", 180, 90);
        g.AddComponent<GameOver>();
        return g;
    }
}
