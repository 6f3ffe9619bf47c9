/*
 * Holds the game's global state in static fields, runs the one-time startup sequence, and wraps
 * CryptoPrefs so that progress, stars, the user ID and the ad interval are stored encrypted under
 * fixed keys. InitGame creates the ad, platform-call, sound and network helpers, sets language and
 * country from the system language, registers a user ID once, and counts launches. Other helpers
 * pick store links and picture names by platform and language, space out interstitial ads by a
 * stored interval, report level milestones once each, place sprites by anchor points, and test
 * whether a point is off screen.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;



public class GameDefine {
    public static bool kIOS=false;
    public static GameScene kGameScene=GameScene.kIn_None;
    public static int kCurrentPlayerNum=100;
    public static int kMyGameRankNum=100;
    public static string kMyNewGameLink=string.Empty;
    public static string kMyNewGameName=string.Empty;
    public static string kAllPlayersRankInfo;
    public static bool kIsShowDlg=false;
    /// <summary>
    /// Guards InitGame so that the startup sequence runs once per process, even if several scenes
    /// call it.
    /// </summary>
    private static bool kIsInitGame=false;
    public static bool kIsGamePause=false;
    public static bool kIsGameOver = false;
    
    private static string kUserNameKey = "XSERFGDGFDGkrjfjdjbcvdhDDS";
	private static string kUserIDKey="XSESAACdkdkftnvndfvdjSFaFF";
	private static string kMaxLevelKey="XSDBACDddddkpdnvndfvdjSaFF";
    
    //游戏链接（起始时使用横版链接）
	public static string kThisGameLink_IOS="https://apps.example/ios/tank-battle";
	public static string kAdGameLink_IOS="https://apps.example/ios/link-classic";
	public static string kThisGameLink_Android="https://apps.example/android/tank-battle";
     public static string kAdGameLink_Android="https://apps.example/android/pop-stars";
    
    public static GameLauguage kLauguage=GameLauguage.kChina;
    public static string kUserCountry="UK";
    public static int kCurrentDate=20180917;  //计算广告投放的日期
    public static int kCurrentGameLevel=1;    //玩家当前的游戏关卡（由1开始）
    public static int kTotalLevelNum=24;
    
    public static void InitGame()
    {
        // Later calls return here, so helpers are created and the launch count is raised only once
        // per run.
        if(kIsInitGame)
            return;
        
        InitUnity();
        
        kIsInitGame=true;
        SetLauguage();
        // RegisterGameID runs before StartMTA, which passes GetUserID as the custom user ID, so
        // the ID already exists on the first launch.
        RegisterGameID();
        UnityCall.LoginAndGetCountry();
        // Stores an interval of 2 on every start, so ShowInstlAd shows an ad on every second call.
        SetInstlInterval(2);
        LoadInstlAd();
        StartMTA();
        
        // Launch counter: reads the stored count (0 when absent) and writes it back plus one.
        SetGameStartNum(GetGameStartNum()+1);
    }
    
    private static void InitUnity()
    {
        TCAd.CreateAd();
        UnityCall.CreateUnityCall();
        TCSound.CreateAllSound();
        GameNet.CreateGameNet();
    }
    
    private static void StartMTA()
    {
        // Statistics start only on non-iOS builds.
        if(kIOS)
            return;
        
        MtaService.SetDebugEnable(false);
        MtaService.SetCustomUserId(GetUserID());
        MtaService.SetInstallChannel("Google Play");
        MtaService.StartStatServiceWithAppKey("YOUR_MTA_APP_KEY");
    }
    
	private static void SetLauguage()
	{
		string language=Application.systemLanguage.ToString();
		// Compares Unity's SystemLanguage enum names as strings; any language other than these
		// three Chinese names falls back to English.
		if(language=="Chinese" || language=="ChineseSimplified")
		{
			kLauguage=GameLauguage.kChina;
		}
		else if(language=="ChineseTraditional")
		{
			kLauguage=GameLauguage.kTaiwan;
		}
		else 
		{
			kLauguage=GameLauguage.kEnglish;
		}
		
		// On non-iOS builds the country is taken from the language name, with the Chinese names
		// mapped to China or Taiwan; on iOS it keeps its default value.
		if(!kIOS)
		{
			kUserCountry=language;
            if(language=="Chinese" || language=="ChineseSimplified")
			{
				kUserCountry="China";
			}
			// Tests kUserCountry, which at this point still holds the raw language name, so
			// ChineseTraditional becomes Taiwan.
			if(kUserCountry=="ChineseTraditional")
			{
				kUserCountry="Taiwan";
			}
		}
	}
	
    public static int GetIntByString(string pString)
    {
        // int.Parse throws on null or non-numeric text.
        return int.Parse(pString);
    }
    
    public static string GetStringByInt(int pNum)
    {
        return pNum.ToString();
    }
    
	public static bool IsOutOfScreen(Vector3 pVec,float width,float height)
	{
		// Treats the view as centred on the origin: the point is off screen when it lies more than
		// half of (view size + object size) away on x or y. Example: view width 10 and object
		// width 2 put the limit at 6, so x = 6.5 is off screen.
		if(Mathf.Abs(pVec.x)>0.5f*(MyCamera.mCameraWidth+width) || Mathf.Abs(pVec.y)>0.5f*(MyCamera.mCameraHeight+height))
		{
			return true;
		}
		return false;
	}
		
	public static int GetRandNum(int pMin,int pMax)
	{
		// Integer Range excludes pMax, so GetRandNum(0,3) returns 0, 1 or 2.
		int tNum=UnityEngine.Random.Range(pMin,pMax);
		return tNum;
	}
	
	//获取不重复的游戏ID
	private static void RegisterGameID()
	{
		// An ID is generated only when none is stored, so it stays fixed across launches. It is
		// the local time down to ten-thousandths of a second (18 digits), followed by a random
		// number from 1001 to 9998.
		if(GetEncryString(kUserIDKey)==string.Empty)
		{
			System.DateTime tTime=System.DateTime.Now;
			string tStr=String.Format("{0:yyyyMMddHHmmssffff}",tTime);
			int tRandNum=GetRandNum(1001,9999);
			tStr+=tRandNum.ToString();
			SetEncryString(kUserIDKey,tStr);
		}
	}
	
	//获取玩家游戏关卡进度
	public static void SetGameLevelNum(int pNum)
	{
		SetEncryNum(kMaxLevelKey,pNum);
	}
	
	public static int GetGameLevelNum()
	{
		return GetEncryNum(kMaxLevelKey);
	}
	
	//获取玩家进入游戏的次数
	private static void SetGameStartNum(int pNum)
	{
		SetEncryNum("GameStartNum",pNum);
	}
	
	public static int GetGameStartNum()
	{
		return GetEncryNum("GameStartNum");
	}
	
	//设置玩家昵称
	public static void SetUserName(string pName)
	{
		SetEncryString(kUserNameKey,pName);
	}
	
	public static string GetUserName()
	{
		return GetEncryString(kUserNameKey);
	}
	
	//获取玩家游戏ID
	public static string GetUserID()
	{
		return GetEncryString(kUserIDKey);
	}
	
	//获取星星的数量
	public static int GetStarNum(int pLevel)
	{
		string tStr="StarNum_"+pLevel;
		// Stars are stored per level under "StarNum_" plus the level number; an unplayed level
		// reads 0.
		return GetEncryNum(tStr);
	}
	
	public static void SetStarNum(int pLevel,int pNum)
	{
		string tStr="StarNum_"+pLevel;
		SetEncryNum(tStr,pNum);
	}
	
	//设置游戏加密信息 包括int 和 string
	private static void SetEncryString(string pKey,string pVaule)
	{
		CryptoPrefs.SetString(pKey,pVaule);
	}
	
	private static string GetEncryString(string pKey)
	{
		// Missing keys read as an empty string for text and 0 for numbers; RegisterGameID and the
		// level and star getters rely on these defaults.
		return CryptoPrefs.GetString(pKey,string.Empty);
	}
	
	public static void SetEncryNum(string pKey, int pNum)
	{
		CryptoPrefs.SetInt(pKey,pNum);
	}
	
	public static int GetEncryNum(string pKey)
	{
		return CryptoPrefs.GetInt(pKey,0);
	}
	
	//获取广告间隔
	public static void SetInstlInterval(int pNum)
	{
		SetEncryNum("InstlInterval",pNum);
	}
	
	public static int GetInstlInterval()
	{
		return GetEncryNum("InstlInterval");
	}
	
	//加载广告和展示广告
	public static void LoadInstlAd()
	{
		UnityCall.LoadInstlAd();
	}
	
	private static int kInstlLoadNum=0;
	public static void ShowInstlAd()
	{
		// kInstlLoadNum counts calls, not ads shown. With the interval of 2 set at startup, the
		// first, third and fifth calls show an ad and the others skip it.
		if(kInstlLoadNum%GetInstlInterval()==0)
		{
			UnityCall.ShowInstlAd();
		}
		kInstlLoadNum++;
	}
	
	//统计用户关卡数
	public static void ReportUserLevel()
	{
		// Reports level 1 and every multiple of 5 up to the stored progress; each reported level
		// is marked with 888 in plain PlayerPrefs so that it is sent only once.
		for(int i=1;i<=GetGameLevelNum();i++)
		{
			if(i==1 || i%5==0)
			{
				string tStr="GameLevel_"+i;
				if(PlayerPrefs.GetInt(tStr)!=888)
				{
					UnityCall.ReportUserLevel(i);
					PlayerPrefs.SetInt(tStr,888);
				}
			}
		}
	}
	
	//玩家评论游戏
	public static void PlayerComment()
	{
        // Offers the comment dialog once stored progress reaches 10, unless PlayersComment already
        // holds 888.
        if(GetGameLevelNum()>=10)
        {
            if(PlayerPrefs.GetInt("PlayersComment")!=888)
            {
                TCDlg.CreateDlg(DlgType.kDlgCommentGame,string.Empty);
            }
        }
	}
	
	//获取动态语言图片名称
	public static string GetPicNameByName(string pName)
	{
		// Appends _CN, _TW or _EN according to the current language, e.g. Title becomes Title_EN
		// for English.
		if(kLauguage==GameLauguage.kChina)
		{
			pName+="_CN";
		}
		else if(kLauguage==GameLauguage.kTaiwan)
		{
			pName+="_TW";
		}
		else 
		{
			pName+="_EN";
		}
		return pName;
	}
	
	//显示关于我们界面
	public static void ShowAboutMe()
	{
        if(kIOS)
        {
            UnityCall.OpenUrl(kThisGameLink_IOS);
        }
        else
        {
            UnityCall.OpenUrl(kThisGameLink_Android);
        }
	}
	
	//显示theGames按钮界面
	public static void ShowMyGameAD()
	{
        if(kIOS)
        {
            UnityCall.OpenUrl(kAdGameLink_IOS);
        }
        else
        {
            UnityCall.OpenUrl(kAdGameLink_Android);
        }
	}
	
    //工具函数
    public static Vector2 GetUISizeInWorld(Vector2 pUISize,float pCameraHeight)
	{
		// Divides the UI height by 600 and multiplies by the camera height to get a world height;
		// the width keeps the UI aspect ratio. Example: UI 300×150 with camera height 10 gives
		// height 2.5 and width 5.
		float ty=pUISize.y/600.0f;
		float height=ty*pCameraHeight;
		float width=(pUISize.x/pUISize.y)*height;
		return new Vector2(width,height);
	}
	
	//播放爆炸图片效果
	public static void CreateBomb(int pFlag,Vector3 pVec)
	{
		// Flags 1 to 4 each select a bomb animation with its own parameters; any other flag
		// creates nothing.
		if(pFlag==1)
		{
			TCBomb.CreateAnimate(pVec,1,0.02f,1,"BombLayer",true,1.6f);
		}
		else if(pFlag==2)
		{
			TCBomb.CreateAnimate(pVec,2,0.02f,1,"BombLayer",true,0.85f);
		}
		else if(pFlag==3)
		{
			TCBomb.CreateAnimate(pVec,3,0.038f,1,"BombLayer",true,0.8f);
		}
		else if(pFlag==4)
		{
			TCBomb.CreateAnimate(pVec,4,0.03f,1,"BombLayer",true,0.3f);
		}
	}
	
	/// <summary>
	/// Moves the anchor object to position, then places the child so that its anchor point, given
	/// as fractions of the sprite's width and height from its lower-left corner, lands on position.
	/// Example: anchor (0,0), sprite 2×4 and position (0,0) put the child's centre at (1,2). Z is
	/// set to 0.
	/// </summary>
	public static void SetAnchorPositionForFather(Vector2 pAnchorVec,Vector3 position,GameObject pAnchorObject,GameObject pChildObject,bool pIsMask)
	{
		//先将Object移动到指定的位置
		pAnchorObject.transform.position=position;
		
		//计算对象的大小
		float pwidth,pheight;
		// Size comes from the SpriteMask's sprite when pIsMask is true, otherwise from the
		// SpriteRenderer's, so the child needs the matching component.
		if(pIsMask)
		{
			pwidth=pChildObject.GetComponent<SpriteMask>().sprite.bounds.size.x;
			pheight=pChildObject.GetComponent<SpriteMask>().sprite.bounds.size.y;
		}
		else 
		{
			pwidth=pChildObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
			pheight=pChildObject.GetComponent<SpriteRenderer>().sprite.bounds.size.y;
		}
		
		float spx=position.x-pAnchorVec.x*pwidth;
		float spy=position.y-pAnchorVec.y*pheight;
		
		float tpx=spx+pwidth*0.5f;
		float tpy=spy+pheight*0.5f;
		pChildObject.transform.position=new Vector3(tpx,tpy,0);
	}
	
	/// <summary>
	/// Inverse placement: the child's centre stays at position and the anchor object moves to the
	/// anchor point on the child's sprite. Example: anchor (1,1), sprite 2×4 and position (0,0) put
	/// the anchor object at (1,2).
	/// </summary>
	public static void SetAnchorPositionForChild(Vector2 pAnchorVec,Vector3 position,GameObject pAnchorObject,GameObject pChildObject,bool pIsMask)
	{
		//计算对象的大小
		float pwidth,pheight;
		if(pIsMask)
		{
			pwidth=pChildObject.GetComponent<SpriteMask>().sprite.bounds.size.x;
			pheight=pChildObject.GetComponent<SpriteMask>().sprite.bounds.size.y;
		}
		else 
		{
			pwidth=pChildObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
			pheight=pChildObject.GetComponent<SpriteRenderer>().sprite.bounds.size.y;
		}
		
		float spx=position.x-0.5f*pwidth;
		float spy=position.y-0.5f*pheight;
		
		float tpx=spx+pwidth*pAnchorVec.x;
		float tpy=spy+pheight*pAnchorVec.y;
		
		pAnchorObject.transform.position=new Vector3(tpx,tpy,0);
		pChildObject.transform.position=position;
	}
}
