// Stand-in for the Unity scenes (MainMenu, SelectScene, GameLayer, RankScene) and the prefabs the
// scripts Resources.Load, registered with the engine stand-in. UI is laid out in canvas pixels.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class GameScenes
{
    public static void Register()
    {
        Engine.AddScene("MainMenu", MainMenuScene);
        Engine.AddScene("SelectScene", SelectScene);
        Engine.AddScene("GameLayer", GameLayerScene);
        Engine.AddScene("RankScene", RankScene);

        Engine.AddPrefab("Prefabs/TCDlg", Dialog);
        for (int i = 1; i <= 24; i++)
        {
            Engine.AddPrefab("Prefabs/GameMap/Level/GameMap" + i.ToString("D3"), Map.Build);
        }
        Engine.AddPrefab("Prefabs/Tank/GroundEdge", () => { GameObject g = Spr("GroundEdge", null, 0, 0, "Sprite/GroundEdge", 1, 1, "Ground"); Box(g); return g; });
        Engine.AddPrefab("Prefabs/Tank/Missile", () =>
        {
            GameObject g = Spr("Missile", null, 0, 0, "Sprite/Missile", 0.5f);
            Circle(g, 0.5f, true);
            g.AddComponent<Missile>();
            return g;
        });
        Engine.AddPrefab("Prefabs/Particle/BallParticle05", () => { GameObject g = Obj("BallParticle05"); Particles(g, 5); return g; });
        Engine.AddPrefab("Prefabs/Particle/Fireworks", () => { GameObject g = Obj("Fireworks"); Particles(g, 2); return g; });
        Engine.AddPrefab("Prefabs/Particle/SprayParticle", () => { GameObject g = Obj("SprayParticle"); Particles(g, 1); return g; });
    }

    static GameObject Dialog()
    {
        GameObject g = Img("TCDlg", null, 0, 0, "Sprite/NewUI/Dlg/DlgBk", 600, 360);
        Txt("Text", g, 0, 50, "", 520, 200);
        Btn("YesButton", g, -130, -110, "Sprite/NewUI/Dlg/YesButton", 200, 80);
        Btn("NoButton", g, 130, -110, "Sprite/NewUI/Dlg/NoButton", 200, 80);
        return g;
    }

    static void MainMenuScene()
    {
        Camera();
        GameObject pCanvas = Canvas();
        GameObject pMenu = UI("MainMenu", pCanvas, 0, 0, Screen.width, Screen.height);
        Img("Word", pMenu, 0, 210, "Sprite/NewUI/Menu/M_Title", 600, 160);
        for (int i = 1; i <= 3; i++)
        {
            GameObject pButton = Btn(i.ToString(), pMenu, 0, 160 - 120 * i, "Sprite/NewUI/Menu/M_Button", 320, 100);
            Img("Image", pButton, 0, 0, "Sprite/NewUI/Menu/M_Word0" + i, 240, 60);
        }
        Btn("4", pMenu, -590, 310, "Sprite/NewUI/Menu/M_SoundOn", 90, 90);
        Btn("5", pMenu, -590, 310, "Sprite/NewUI/Menu/M_SoundOff", 90, 90);
        Btn("6", pMenu, 590, 310, "Sprite/NewUI/Menu/M_GameCenter", 90, 90);
        Txt("PlayerNum", pMenu, 0, 330, "", 500, 50);
        GameObject pInput = Img("InputField", pMenu, 430, -320, "Sprite/NewUI/Menu/M_Input", 360, 70);
        Txt("Placeholder", pInput, 0, 0, "", 340, 60);
        InputField pField = pInput.AddComponent<InputField>();
        pField.onEndEdit.AddPersistentListener(pInput.AddComponent<InputWord>(), "InputOver");
        Set(pMenu.AddComponent<MainMenu>(), "mWord", Pic("Sprite/NewUI/Menu/M_Title"));
    }

    static void SelectScene()
    {
        Camera();
        GameObject pCanvas = Canvas();
        UI("MoveLayer", pCanvas, 0, 0, Screen.width, Screen.height);
        Btn("CloseButton", pCanvas, -590, 310, "Sprite/NewUI/Select/S_Close", 90, 90);
        UI("RectBottomFlag", pCanvas, 0, -300, Screen.width, 10);
        Img("WhitePoint", pCanvas, 0, -335, "Sprite/NewUI/Select/S_WhitePoint", 20, 20);
        Img("BlackPoint", pCanvas, 0, -335, "Sprite/NewUI/Select/S_BlackPoint", 20, 20);
        GameObject pLevel = Engine.BuildPrefab(() =>
        {
            GameObject g = Btn("SLButton", null, 0, 0, "Sprite/NewUI/Select/S_Level", 160, 160);
            Txt("Text", g, 0, 10, "", 120, 60);
            for (int i = 1; i <= 3; i++)
            {
                Img("Star0" + i, g, 40 * i - 80, -55, "Sprite/NewUI/Select/S_Star", 36, 36);
            }
            return g;
        });
        GameObject pLock = Engine.BuildPrefab(() => Img("Lock", null, 0, 0, "Sprite/NewUI/Select/S_Lock", 160, 160));
        SelectGame pSelect = pCanvas.AddComponent<SelectGame>();
        Set(pSelect, "mSLButton", pLevel);
        Set(pSelect, "mLock", pLock);
        pCanvas.AddComponent<PlayerSlide>();
    }

    static void RankScene()
    {
        Camera();
        GameObject pCanvas = Canvas();
        GameObject pRank = UI("RankScene", pCanvas, 0, 0, Screen.width, Screen.height);
        Txt("MyRank", pRank, 0, 300, "", 700, 50);
        Btn("CloseButton", pRank, 590, 310, "Sprite/NewUI/Rank/R_Close", 90, 90);
        GameObject pPanel = Img("Panel", pRank, 0, -30, "Sprite/NewUI/Rank/R_Panel", 1000, 560);
        string[] pNames = { "No", "Name", "Country", "GameLevel" };
        for (int i = 0; i < 4; i++)
        {
            Txt(pNames[i], pPanel, 240 * i - 360, 240, "", 200, 40);
        }
        GameObject pScroll = UI("ScrollView", pPanel, 0, -40, 1000, 440);
        GameObject pContent = UI("Content", UI("Viewport", pScroll, 0, 0, 1000, 440), 0, 200, 1000, 400);
        for (int i = 0; i < 4; i++)
        {
            UI(pNames[i], pContent, 240 * i - 360, 0, 200, 40);
        }
        GameObject pText = Engine.BuildPrefab(() => Txt("RankText", null, 0, 0, "", 200, 40));
        Set(pRank.AddComponent<RankScene>(), "mTextObject", pText);
    }

    // Screen 1334 x 750: pad centre (187, 175); fire buttons A (1147, 175), B (995, 159),
    // C (1115, 327) once FireButton scales A by 0.8; pause button (1267, 695).
    static void GameLayerScene()
    {
        Camera(4.5f);
        Prefabs.FillGameRes(Obj("GameRes").AddComponent<GameRes>());

        GameObject pCanvas = Canvas();
        GameObject pUI = UI("GameUI", pCanvas, 0, 0, Screen.width, Screen.height, "GameUI");
        UI("LevelNum", Img("LevelFont", pUI, -600, 330, "Sprite/NewUI/GameUI/GL_Level", 100, 50), 60, 0, 10, 10);
        UI("Point", Img("EnemyNumUI", pUI, -380, 330, "Sprite/NewUI/GameUI/GL_EnemyNum", 60, 60), 45, 0, 10, 10);
        Btn("PauseButton", pUI, 600, 320, "Sprite/NewUI/GameUI/GL_Pause", 80, 80);
        for (int i = 1; i <= 3; i++)
        {
            UI("Point", Img(i.ToString(), pUI, 150 * i - 20, 330, "Sprite/NewUI/GameUI/GL_Bullet0" + i, 60, 60), 45, 0, 10, 10);
        }
        Img("DirectionButton", pCanvas, -480, -200, "Sprite/NewUI/GameUI/GL_Direction", 220, 220, "DirectionButton");
        GameObject pFire = UI("FireButton", pCanvas, 0, 0, Screen.width, Screen.height, "FireButton");
        GameObject pA = Img("A", pFire, 480, -200, "Sprite/FireButton/FireButtonA_01", 160, 160);
        Img("B", pA, -190, -20, "Sprite/FireButton/FireButtonB_01", 110, 110);
        Img("C", pA, -40, 190, "Sprite/FireButton/FireButtonC_01", 110, 110);

        GameObject pTank = Spr("Tank", null, 0, 0, "Sprite/Tank/Tank01_01", 1, 1, "MyTank");
        Body(pTank);
        Box(pTank, 0.9f, 0.9f);
        pTank.AddComponent<Animator>();
        // side feelers just past the front corners (the hull faces local +x)
        Box(Obj("LeftBody", pTank, 0.5f, 0.3f), 0.2f, 0.3f, true).gameObject.AddComponent<TankCollisionBody>();
        Box(Obj("RightBody", pTank, 0.5f, -0.3f), 0.2f, 0.3f, true).gameObject.AddComponent<TankCollisionBody>();

        Obj("GameLayer").AddComponent<GameLayer>();
    }
}
