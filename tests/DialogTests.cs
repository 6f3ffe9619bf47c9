using UnityEngine;
using Xunit;

public class DialogTests
{
    private const string kDlg = "Canvas/TCDlg(Clone)";

    [Fact]
    public void SecondDialogIsDroppedAndNoCloses()
    {
        Play.Launch(true, "zh-CN");
        GameDefine.SetGameLevelNum(10);
        Play.Launch(false, "zh-CN");
        RecvMsg.RecvNewMsg("<SU>");
        Play.Frames();
        Assert.Equal(1, Dialogs());
        Assert.Equal("如果您喜欢我们的游戏，请给个好评吧。", DlgText());
        Play.Click(kDlg + "/NoButton");
        Assert.Equal(0, Dialogs());
        Assert.DoesNotContain("OpenURL", Play.Printed());
        Assert.NotEqual(888, PlayerPrefs.GetInt("PlayersComment"));
        Play.Click("Canvas/MainMenu/1");
        RecvMsg.RecvNewMsg("<SU>");
        Play.Frames();
        Assert.Equal(0, Dialogs());
        Play.NoErrors();
    }

    [Fact]
    public void NewGameAdOnlyOnIos()
    {
        Play.Launch();
        RecvMsg.RecvNewMsg("<SX|Pop Stars><ST|https://apps.example/pop>");
        Assert.Null(Play.Find(kDlg));
        GameDefine.kIOS = true;
        RecvMsg.RecvNewMsg("<SX|Pop Stars><ST|https://apps.example/pop>");
        Assert.Equal("Pop Stars", DlgText());
        Play.Click(kDlg + "/YesButton");
        Assert.Contains("OpenURL: https://apps.example/pop", Play.Printed());
        Play.NoErrors();
    }

    [Fact]
    public void LevelOneTipShownTwice()
    {
        Play.Launch();
        for (int i = 0; i < 3; i++)
        {
            Play.Click("Canvas/MainMenu/1");
            Play.Click("Canvas/MoveLayer/1");
            Play.Frames();
            Assert.Equal(i < 2 ? "You Will Win When You Kill All Enemy Tank!" : null, DlgText());
            if (i < 2)
            {
                Play.Click(kDlg + (i == 0 ? "/YesButton" : "/NoButton"));
            }
            Engine.HoldKey(KeyCode.Escape);
            Play.Frames();
        }
        Play.NoErrors();
    }

    private static string DlgText()
    {
        return Play.Find(kDlg) == null ? null : Play.Text(kDlg + "/Text");
    }

    private static int Dialogs()
    {
        Transform pCanvas = Play.Find("Canvas").transform;
        int pNum = 0;
        for (int i = 0; i < pCanvas.childCount; i++)
        {
            pNum += pCanvas.GetChild(i).name == "TCDlg(Clone)" ? 1 : 0;
        }
        return pNum;
    }
}
