/*
 * Checks how the main menu's nickname field feeds the stored user name and
 * InputWord.mSendNameFlag, driving the game through the Play and Engine helpers. Launch(false) is
 * used where a test needs what an earlier launch stored, such as a typed name or the dialog that
 * only a later launch shows. The server test stops its server in finally, so a failed assertion
 * cannot leave it running.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NicknameTests
{
    private const string kField = "Canvas/MainMenu/InputField";

    [Fact]
    public void TypedNameIsStoredAndShownNextLaunch()
    {
        Play.Launch();
        Assert.Equal("Unkown", GameDefine.GetUserName());
        Assert.Null(Play.Find("Canvas/TCDlg(Clone)"));
        // An empty entry changes nothing: the name stays "Unkown" and the flag stays 0.
        Engine.Type(kField, "");
        Play.Frames();
        Assert.Equal("Unkown", GameDefine.GetUserName());
        Assert.Equal(0, InputWord.mSendNameFlag);
        Engine.Type(kField, "Tiger");
        Play.Frames(3);
        Assert.Equal("Tiger", GameDefine.GetUserName());
        // Offline, the flag becomes 1 once a name is stored; TypedNameReachesServer shows it stays
        // 0 while the link is up.
        Assert.Equal(1, InputWord.mSendNameFlag);
        Play.Launch(false);
        Assert.Equal("Tiger", Play.Find(kField).GetComponent<InputField>().text);
        Assert.Null(Play.Find("Canvas/TCDlg(Clone)"));
        Play.NoErrors();
    }

    [Fact]
    public void LaterLaunchOffersGeneratedName()
    {
        Play.Launch();
        Play.Launch(false);
        // Only a later launch shows this dialog, and the offered name is its second line, which is
        // taken below by splitting on '\n'.
        string pFirst = Play.Text("Canvas/TCDlg(Clone)/Text");
        Assert.StartsWith("Your New Nickname Is:\n", pFirst);
        // While the dialog is up, the menu button does not open the level layer.
        Play.Click("Canvas/MainMenu/1");
        Assert.Null(Play.Find("Canvas/MoveLayer"));
        Play.Click("Canvas/TCDlg(Clone)/NoButton");
        string pOffer = Play.Text("Canvas/TCDlg(Clone)/Text");
        Assert.NotEqual(pFirst, pOffer);
        string pName = pOffer.Split('\n')[1];
        Play.Click("Canvas/TCDlg(Clone)/YesButton");
        Assert.Equal(pName, GameDefine.GetUserName());
        Assert.Equal(1, InputWord.mSendNameFlag);
        Assert.Equal(pName, Play.Find(kField).GetComponent<InputField>().text);
        Assert.Equal("You can click nickname to change it", Play.Text("Canvas/TCDlg(Clone)/Text"));
        Play.NoErrors();
    }

    [Fact]
    public void TypedNameReachesServer()
    {
        Server pServer = Play.StartServer();
        try
        {
            Play.Launch();
            Play.Online();
            Engine.Type(kField, "Tiger");
            Play.Frames();
            // With the link up the flag stays 0, and the first name in the next rank list is the
            // typed one.
            Assert.Equal(0, InputWord.mSendNameFlag);
            SendMsg.SendRankAsk();
            Assert.True(Play.Until(() => GameDefine.kAllPlayersRankInfo != null));
            Assert.StartsWith("<SL|Tiger|", GameDefine.kAllPlayersRankInfo);
        }
        finally
        {
            pServer.Stop();
        }
        Play.NoErrors();
    }
}
