using UnityEngine;
using Xunit;

public class AdsTests
{
    private const string kOver = "Canvas/GameOver(Clone)";

    [Fact]
    public void InterstitialEverySecondGameOver()
    {
        Play.Launch();
        Assert.Equal("load interstitial,", Ads());
        Play.StartRound(2);
        for (int i = 0; i < 3; i++)
        {
            GameLayer.GetInstance().mTank.GetComponent<Tank>().HurtByBullet(20);
            Play.Wait(3.1f);
            Play.Click(kOver + "/3");
        }
        // the banner is already gone: leaving the round removes nothing more
        Engine.HoldKey(KeyCode.Escape);
        Play.Frames();
        Assert.NotNull(Play.Find("Canvas/MainMenu"));
        Assert.Equal("load interstitial,show SmartBanner,show interstitial,remove banner,load interstitial,"
            + "show SmartBanner,remove banner,show SmartBanner,show interstitial,remove banner,load interstitial,", Ads());
        Play.NoErrors();
    }

    // The ad plugin's lines after its set-up, each as its first two words.
    private static string Ads()
    {
        string pAll = "";
        foreach (string pLine in Play.Printed().Split('\n'))
        {
            string[] pWords = pLine.Split(' ');
            if (pWords[0] == "Admob:" && !pWords[1].StartsWith("init"))
            {
                pAll += pWords[1] + " " + pWords[2] + ",";
            }
        }
        return pAll;
    }
}
