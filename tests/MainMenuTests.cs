/*
 * Checks the main menu buttons: where each one leads, the sound switch and whether its setting
 * survives a relaunch, Escape quitting, and the comment dialog that is shown from level 10 on
 * until the player says yes. Relaunches use Launch(false), so saved settings carry over while
 * static state starts over. A nickname is typed before tests that relaunch.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void MenuButtonsLeadAndEscapeQuits()
    {
        Play.Launch();
        Assert.Null(Play.Find("Canvas/MainMenu/6"));
        Play.Click("Canvas/MainMenu/3");
        // The "\n" requires the button sound and the URL to be printed one right after the other.
        Assert.Contains("Sound: Button\nOpenURL: " + GameDefine.kAdGameLink_Android, Play.Printed());
        Play.Click("Canvas/MainMenu/1");
        Assert.NotNull(Play.Find("Canvas/MoveLayer"));
        Play.Click("Canvas/CloseButton");
        Play.Click("Canvas/MainMenu/2");
        Assert.NotNull(Play.Find("Canvas/RankScene"));
        Play.Click("Canvas/RankScene/CloseButton");
        Assert.False(Engine.IsQuit);
        Engine.HoldKey(KeyCode.Escape);
        Play.Frames();
        // Escape on the main menu quits, while Escape on level select and on the rank scene's way
        // back did not.
        Assert.True(Engine.IsQuit);
        Play.NoErrors();
    }

    [Fact]
    public void SoundSwitchFlipsAndIsKept()
    {
        Play.Launch();
        Engine.Type("Canvas/MainMenu/InputField", "Ann");
        Assert.NotNull(Play.Find("Canvas/MainMenu/4"));
        Assert.Null(Play.Find("Canvas/MainMenu/5"));
        // Buttons 4 and 5 are the sound on and off states, and only one of them exists at a time.
        // Turning sound off also stops the button sound from being printed.
        Play.Click("Canvas/MainMenu/4");
        Assert.Null(Play.Find("Canvas/MainMenu/4"));
        Assert.NotNull(Play.Find("Canvas/MainMenu/5"));
        Assert.False(TCSound.mIsAblePlayMusic);
        Assert.DoesNotContain("Sound:", Play.Printed());
        Play.Launch(false);
        Assert.Null(Play.Find("Canvas/MainMenu/4"));
        Play.Click("Canvas/MainMenu/5");
        Assert.NotNull(Play.Find("Canvas/MainMenu/4"));
        Assert.True(TCSound.mIsAblePlayEffect && TCSound.mIsAblePlayMusic);
        Assert.Contains("Sound: Button", Play.Printed());
        Play.Launch(false);
        Assert.NotNull(Play.Find("Canvas/MainMenu/4"));
        Play.NoErrors();
    }

    [Fact]
    public void CommentDialogFromLevelTenUntilAnswered()
    {
        Play.Launch();
        Engine.Type("Canvas/MainMenu/InputField", "Ann");
        GameDefine.SetGameLevelNum(9);
        Play.Launch(false);
        // At progress 9 the dialog is not shown. It first appears at 10, and No leaves it to be
        // shown again on the next launch.
        Assert.Null(Play.Find("Canvas/TCDlg(Clone)"));
        GameDefine.SetGameLevelNum(10);
        Play.Launch(false);
        Assert.Equal("If you like this game,please comment it", Play.Text("Canvas/TCDlg(Clone)/Text"));
        Play.Click("Canvas/TCDlg(Clone)/NoButton");
        Play.Launch(false);
        Play.Click("Canvas/TCDlg(Clone)/YesButton");
        // Yes saves 888 under PlayersComment and opens the game's store link, and after that no
        // later launch shows the dialog.
        Assert.Equal(888, PlayerPrefs.GetInt("PlayersComment"));
        Assert.Contains("OpenURL: " + GameDefine.kThisGameLink_Android, Play.Printed());
        Play.Launch(false);
        Assert.Null(Play.Find("Canvas/TCDlg(Clone)"));
        Play.NoErrors();
    }
}
