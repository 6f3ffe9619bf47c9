/*
 * Wraps the AdMob plugin in one persistent object that shows a bottom banner and loads and shows
 * interstitials. CreateAd must run first: it builds the object only on non-iOS builds and only
 * once per run, and it sets the static instance that GetInstance returns, which is null until
 * then. Interstitials move through mInstlAdState: LoadInstlAd requests one only from idle, the
 * event handler marks it ready or idle, and ShowInstlAd plays it only when it is ready.
 */
using UnityEngine;

public class TCAd : MonoBehaviour
{
    private static bool kIsCreateAd = false;
    private admob.Admob ad;
    private string appID = "YOUR_ADMOB_APP_ID";
    private string bannerID = "YOUR_ADMOB_BANNER_ID";
    private string interstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
    private static TCAd pIntance = null;
    private bool mIsShowBannerAd = false;
    /// <summary>
    /// 0 is idle, 1 is loading, and 2 is loaded and ready to show.
    /// </summary>
    private int mInstlAdState = 0;

    public static void CreateAd()
    {
        if (GameDefine.kIOS)
        {
            return;
        }

        if (kIsCreateAd)
        {
            return;
        }

        kIsCreateAd = true;

        GameObject pObj = new GameObject();
        pObj.name = "TCAd";
        pObj.AddComponent<TCAd>();
        pObj.GetComponent<TCAd>().initAdmob();

        // Keeps the ad object alive across scene loads.
        DontDestroyOnLoad(pObj);
    }

    public static TCAd GetInstance()
    {
        return pIntance;
    }

    void initAdmob()
    {
        pIntance = this;
        ad = admob.Admob.Instance();
        // The handlers are attached before the SDK is initialised and the ads are requested.
        ad.bannerEventHandler += onBannerEvent;
        ad.interstitialEventHandler += onInterstitialEvent;

        ad.initSDK(appID);
        ad.initAdmob(bannerID, interstitialID);  //initialize admob with banner, interstitial ad ids      
    }

    public void ShowBanner()
    {
        // The flag stops a second banner request while one is up, and a removal when none is.
        if(mIsShowBannerAd)
        {
            return;
        }

        mIsShowBannerAd = true;
        admob.Admob.Instance().showBannerRelative(admob.AdSize.SmartBanner, admob.AdPosition.BOTTOM_CENTER, 0, "defaultBanner");
    }

    public void RemoveBanner()
    {
        if(!mIsShowBannerAd)
        {
            return;
        }

        mIsShowBannerAd = false;
        admob.Admob.Instance().removeBanner("defaultBanner");
    }

    public void LoadInstlAd()
    {      
        if(mInstlAdState == 0)
        {
            mInstlAdState = 1;
            ad.loadInterstitial();
        }
    }

    public void ShowInstlAd()
    {
        if(mInstlAdState == 2)
        {
            mInstlAdState = 0;
            ad.showInterstitial();
        }
    }

    void onInterstitialEvent(string eventName, string msg)
    {
        if (eventName == admob.AdmobEvent.onAdLoaded)
        {
            mInstlAdState = 2;
        }
        else
        {
            // Any event other than a load returns the state to idle, so LoadInstlAd can request
            // again.
            mInstlAdState = 0;
        }
    }

    void onBannerEvent(string eventName, string msg)
    {      
    }
}
