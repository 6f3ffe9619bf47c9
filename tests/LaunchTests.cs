/*
 * Checks what a launch sets up and what a relaunch keeps: texts and sprites chosen by the UI
 * culture, the generated user id, the start count, the ad interval, saved progress, how that
 * progress is stored, and the level reports the game prints. Launch(false) keeps PlayerPrefs but
 * resets static fields, so calling it acts as a restart of the app. The private helpers lose a
 * round and collect the printed level reports.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void LaunchInitsTheGame()
    {
        Play.Launch();
        Assert.Equal("No Net", Play.Text("Canvas/MainMenu/PlayerNum"));
        // The user id is made of exactly 22 digits.
        Assert.Matches("^[0-9]{22}$", GameDefine.GetUserID());
        Assert.Equal(1, GameDefine.GetGameStartNum());
        Assert.Equal(2, GameDefine.GetInstlInterval());
        Assert.Contains("Admob: load interstitial ad", Play.Printed());
        Assert.Contains("MtaService: SetCustomUserId(" + GameDefine.GetUserID() + ")", Play.Printed());
        Play.NoErrors();
    }

    [Theory]
    [InlineData("zh-CN", "未连接网络", "点击输入昵称", "China", "CN")]
    [InlineData("zh-TW", "未連接網路", "點擊輸入昵稱", "Taiwan", "TW")]
    [InlineData("fr-FR", "No Net", "Click To Input", "French", "EN")]
    public void LanguagePicksTexts(string pCulture, string pNoNet, string pHolder, string pCountry, string pTag)
    {
        Play.Launch(true, pCulture);
        Assert.Equal(pNoNet, Play.Text("Canvas/MainMenu/PlayerNum"));
        Assert.Equal(pHolder, Play.Text("Canvas/MainMenu/InputField/Placeholder"));
        Assert.Equal(pCountry, GameDefine.kUserCountry);
        Assert.Equal("M_Word02_" + pTag, Play.Find("Canvas/MainMenu/2/Image").GetComponent<Image>().sprite.name);
        Play.NoErrors();
    }

    [Fact]
    public void RelaunchKeepsIdCountsAndResetsInterval()
    {
        Play.Launch();
        string pId = GameDefine.GetUserID();
        Play.Click("Canvas/MainMenu/1");
        Play.Click("Canvas/CloseButton");
        Assert.NotNull(Play.Find("Canvas/MainMenu"));
        Assert.Equal(1, GameDefine.GetGameStartNum());
        // A Split count of 2 means the ad load was printed once: opening and closing level select
        // loads no second ad.
        Assert.Equal(2, Play.Printed().Split("Admob: load interstitial").Length);
        GameDefine.SetInstlInterval(5);
        Play.Launch(false);
        Play.Launch(false);
        Assert.Equal(pId, GameDefine.GetUserID());
        // Two relaunches raise the start count from 1 to 3. The interval set to 5 goes back to 2
        // and the id is kept.
        Assert.Equal(3, GameDefine.GetGameStartNum());
        Assert.Equal(2, GameDefine.GetInstlInterval());
        Play.NoErrors();
    }

    [Fact]
    public void SavedDataKeptEncryptedAcrossRelaunch()
    {
        Play.Launch();
        Engine.Type("Canvas/MainMenu/InputField", "Zorro");
        GameDefine.SetGameLevelNum(7);
        GameDefine.SetStarNum(3, 2);
        string pId = GameDefine.GetUserID();
        Play.Launch(false);
        Assert.Equal(7, GameDefine.GetGameLevelNum());
        Assert.Equal(2, GameDefine.GetStarNum(3));
        Assert.Equal("Zorro", Play.Find("Canvas/MainMenu/InputField").GetComponent<InputField>().text);
        Assert.Equal(pId, GameDefine.GetUserID());
        // The path comes from the PLAYER_PREFS variable set by the harness. None of the name, the
        // id or the key name may appear in the file as plain text.
        string pFile = File.ReadAllText(Environment.GetEnvironmentVariable("PLAYER_PREFS"));
        Assert.DoesNotContain("Zorro", pFile);
        Assert.DoesNotContain(pId, pFile);
        Assert.DoesNotContain("StarNum", pFile);
        Play.NoErrors();
    }

    [Fact]
    public void LevelReportsGoOnceForLevelOneAndEachFifth()
    {
        Play.Launch();
        Play.StartRound(2);
        GameDefine.SetGameLevelNum(10);
        Lose();
        // The first loss prints the reports 1, 5 and 10. After a replay with progress at 15, only
        // 15 is added and no value appears twice.
        Assert.Equal("1,5,10,", Reports());
        Play.Wait(2.5f);
        Play.Click("Canvas/GameOver(Clone)/3");
        GameDefine.SetGameLevelNum(15);
        Lose();
        Assert.Equal("1,5,10,15,", Reports());
        Play.NoErrors();
    }

    private static void Lose()
    {
        // 20 damage is a tank's full life (MapPieceTests sees 20 on a tank that has not been
        // hurt), so the panel is expected within 0.6 s.
        GameLayer.GetInstance().mTank.GetComponent<Tank>().HurtByBullet(20);
        Play.Wait(0.6f);
        Assert.NotNull(Play.Find("Canvas/GameOver(Clone)"));
    }

    private static string Reports()
    {
        string pAll = "";
        foreach (string pLine in Play.Printed().Split('\n'))
        {
            if (pLine.StartsWith("MtaService: TrackCustomKVEvent(UserLevel, Level="))
            {
                // The matched prefix is 48 characters long, so a line ending "Level=15)\r" gives
                // "15".
                pAll += pLine.Substring(48).TrimEnd(')', '\r') + ",";
            }
        }
        return pAll;
    }
}
