/*
 * Gives the rest of the game static entry points to phone services. Ad calls are passed on to TCAd
 * only when it has an instance. Other calls open URLs and the store page, send a level statistic
 * through MtaService, and handle Game Center login, score reports and the leaderboard. The Game
 * Center methods return at once unless GameDefine.kIOS is set, and the login fills
 * GameDefine.kUserCountry only after a successful authentication callback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The bridge to the phone: ads, store page, settings, statistics and Game Center.
/// </summary>
public class UnityCall : MonoBehaviour
{
    private static UnityCall pIntance = null;

    public static void CreateUnityCall()
    {
        if (pIntance)
        {
            return;
        }

        GameObject pObj = new GameObject();
        pObj.name = "UnityCall";
        pIntance = pObj.AddComponent<UnityCall>();
        DontDestroyOnLoad(pObj);
    }

    // ads, through TCAd (none on iOS) ---------
    public static void LoadInstlAd()
    {
        if (TCAd.GetInstance() != null)
        {
            TCAd.GetInstance().LoadInstlAd();
        }
    }

    public static void ShowInstlAd()
    {
        if (TCAd.GetInstance() != null)
        {
            TCAd.GetInstance().ShowInstlAd();
        }
    }

    public static void ShowBanner()
    {
        if (TCAd.GetInstance() != null)
        {
            TCAd.GetInstance().ShowBanner();
        }
    }

    public static void RemoveBanner()
    {
        if (TCAd.GetInstance() != null)
        {
            TCAd.GetInstance().RemoveBanner();
        }
    }

    public static void OpenUrl(string pUrl)
    {
        Application.OpenURL(pUrl);
    }

    // this game's store page
    public static void PlayersComment()
    {
        if (GameDefine.kIOS)
        {
            OpenUrl(GameDefine.kThisGameLink_IOS);
        }
        else
        {
            OpenUrl(GameDefine.kThisGameLink_Android);
        }
    }

    public static void OpenPhoneNetSetting()
    {
        // "app-settings:" is the iOS URL that opens this app's page in the Settings app.
        Application.OpenURL("app-settings:");
    }

    public static void ReportUserLevel(int pLevel)
    {
        Dictionary<string, string> pDic = new Dictionary<string, string>();
        pDic.Add("Level", pLevel.ToString());
        // Sends one custom key-value event named UserLevel; level 12, for example, goes out as the
        // pair Level = "12".
        MtaService.TrackCustomKVEvent("UserLevel", pDic);
    }

    // Game Center, iOS only ------------------
    public static void LoginAndGetCountry()
    {
        if (!GameDefine.kIOS)
        {
            return;
        }
        Social.localUser.Authenticate(OnAuthenticate);
    }

    private static void OnAuthenticate(bool pIsSuccess)
    {
        if (pIsSuccess)
        {
            // The country comes from the device's region settings, not from the Game Center
            // account; a successful login only decides whether it is read.
            GameDefine.kUserCountry = System.Globalization.RegionInfo.CurrentRegion.EnglishName;
        }
    }

    public static void ReportGameCenter(int pLevel)
    {
        if (!GameDefine.kIOS)
        {
            return;
        }
        // The level itself is posted as the score on the leaderboard with id TankLevel.
        Social.ReportScore(pLevel, "TankLevel", OnReportScore);
    }

    private static void OnReportScore(bool pIsSuccess)
    {
    }

    public static void ShowGameCenter()
    {
        if (!GameDefine.kIOS)
        {
            return;
        }
        Social.ShowLeaderboardUI();
    }
}
