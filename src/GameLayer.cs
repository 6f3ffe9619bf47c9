/*
 * Runs one level. On Awake it resets the shared pause and game-over flags, finds the tagged tank
 * and buttons, loads the map prefab for kCurrentGameLevel, attaches the camera, tank, map, button
 * and UI scripts, and may show a first-level hint. Update advances the play timer only while the
 * game is neither paused nor over. LoadGameOver ends the level: after a short wait it saves
 * progress and stars on a win and shows the game-over screen. Its buttons and an interstitial ad
 * follow 2.5 seconds later, and after three seconds the scene returns to the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;



public class GameLayer : MonoBehaviour {
	/// <summary>
	/// Set in InitGame to the latest GameLayer; GetInstance returns null until one has woken.
	/// </summary>
	private static GameLayer pIntance=null;
    [HideInInspector] public GameObject mTank;
	[HideInInspector] public GameObject mDirectionButton;
	[HideInInspector] public GameObject mFireButton;
	[HideInInspector] public static bool mIsAbleClickGameOverButton;
	[HideInInspector] public int mBrickNum=0;
	[HideInInspector] public GameObject[] mLakes;
    private GameObject mMapGrid=null;
	[HideInInspector] public List<GameObject> mEnemyTankList;
	/// <summary>
	/// Seconds of unpaused play before game over; ComputeStarNum divides it by the enemy count.
	/// </summary>
	public float mGameTimeIndex=0;
	/// <summary>
	/// Static; InitGame sets it back to 0 for each new game.
	/// </summary>
	public static int mGameOverBugState=0;
	private float mGameOverBugStateTimeIndex=0;
	

	public static GameLayer GetInstance()
	{
		return pIntance;
	}

	void Awake()
	{
        InitGame ();
	}



	void InitGame()
	{
		pIntance = this;

		Application.targetFrameRate = 60;

		GameDefine.kIsGamePause = false;
		GameDefine.kIsGameOver = false;
		mGameOverBugState = 0;
		mTank=GameObject.FindGameObjectWithTag("MyTank").gameObject;
        mDirectionButton = GameObject.FindGameObjectWithTag("DirectionButton").gameObject;
		mFireButton = GameObject.FindGameObjectWithTag("FireButton").gameObject;
		GameDefine.kGameScene = GameScene.kInGame;
		mBrickNum = GameDefine.GetRandNum(0,3);
		// The map is loaded after mTank is set, because GameMap.Awake, which runs when AddScript
		// attaches it, moves mTank to the map's TankPoint.
		InitGameMap();
		AddScript();
		GameDefine.LoadInstlAd();
		if(GameDefine.kUserCountry=="UK")
		{
			SendMsg.SendCountry();
		}
		mLakes=GameObject.FindGameObjectsWithTag("Lake");
		mMapGrid=GameObject.FindGameObjectWithTag("GameMapGrid");
		
		GameTip();
	}
	
	//游戏开始的提示
	private void GameTip()
	{
		if(GameDefine.kCurrentGameLevel==1)
		{
			int tNum=GameDefine.GetEncryNum("ShowTip_Level001");
			// The stored count starts at 0 and is raised after each showing, so the hint appears
			// only on the first two starts of level 1.
			if(tNum<=1)
			{
				if(GameDefine.kLauguage==GameLauguage.kChina)
				{
					TCDlg.CreateDlg(DlgType.kDlgShowMsg,"消灭所有敌人坦克，你就赢得胜利!");
				}
				else if(GameDefine.kLauguage==GameLauguage.kTaiwan)
				{
					TCDlg.CreateDlg(DlgType.kDlgShowMsg,"消滅所有敵人坦克，你就贏得勝利！");
				}
				else 
				{
					TCDlg.CreateDlg(DlgType.kDlgShowMsg,"You Will Win When You Kill All Enemy Tank!");
				}
				GameDefine.SetEncryNum("ShowTip_Level001",tNum+1);
			}
		}
	}

	void AddScript()
	{
        // MyCamera is attached before GameMap because GameMap.Awake fetches this component and
        // calls SetCamera.
        GameObject.FindGameObjectWithTag("MainCamera").gameObject.AddComponent<MyCamera>();
        GameObject.FindGameObjectWithTag("MyTank").gameObject.AddComponent<Tank>();
        GameObject.FindGameObjectWithTag("GameMap").gameObject.AddComponent<GameMap>();
        GameObject.FindGameObjectWithTag("DirectionButton").gameObject.AddComponent<DirectionButton>();
        GameObject.FindGameObjectWithTag("FireButton").gameObject.AddComponent<FireButton>();
        GameObject.FindGameObjectWithTag("GameUI").gameObject.AddComponent<GameUI>();
	}

	public GameObject CreateTextObject(string pWord,Vector3 pVec)
	{
		GameObject tObj=Instantiate(GameRes.GetInstance().mGameText);
		tObj.GetComponent<Text>().text=pWord;
		tObj.transform.position=pVec;
		tObj.transform.SetParent(GameObject.Find("Canvas").gameObject.transform);
		tObj.transform.localScale=new Vector3(1,1,1);
		return tObj;
	}

	void InitGameMap ()
	{
		// The level number is padded to three digits, e.g. level 7 loads
		// Prefabs/GameMap/Level/GameMap007.
		string tFile = string.Format ("{0:D3}", GameDefine.kCurrentGameLevel);
		string s="Prefabs/GameMap/Level/GameMap"+tFile;
		GameObject tGameMapObject = Instantiate (Resources.Load (s), new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
		tGameMapObject.name="GameMap";
	}
	
	
	public void CreateRip(Vector3 pVec)
	{
		GameObject tRipObject=Instantiate(GameRes.GetInstance().mRip);
		tRipObject.transform.position=pVec;
		// Each rip object is removed after 10 seconds.
		GameObject.Destroy(tRipObject,10);
	}

	void Update()
	{
		if(!GameDefine.kIsGamePause && !GameDefine.kIsGameOver)
		{
			mGameTimeIndex+=Time.deltaTime;
		}
        
        //删除速度太慢的迷雾格子
		if(mMapGrid)
		{
			GameObject.Destroy(mMapGrid);
			mMapGrid=null;
		}

		// GetKey is true on every frame the key is held; on non-iOS builds it removes the banner
		// and returns to the menu.
		if(!GameDefine.kIOS && Input.GetKey(KeyCode.Escape))
		{
			UnityCall.RemoveBanner ();
			SceneManager.LoadScene("MainMenu");
		}

		if(mGameOverBugState==1)
		{
			mGameOverBugStateTimeIndex+=Time.deltaTime;
			if(mGameOverBugStateTimeIndex>=3)
			{
				SceneManager.LoadScene("MainMenu");
			}
		}
	}
	
	//显示游戏结束界面 pIsWin： true(win) false(lose)
	public void LoadGameOver(bool pIsWin)
	{
		// Only the first call per game goes on; kIsGameOver also stops the play timer in Update.
		if(GameDefine.kIsGameOver)
		{
			return;
		}
		GameDefine.kIsGameOver = true;
		
		StartCoroutine(DelayShowGameOver(pIsWin));

	}
	
	IEnumerator DelayShowGameOver(bool pIsWin)
	{
		// Waits 1 s after a win and 0.5 s after a loss before showing results.
		if(pIsWin) {
			yield return new WaitForSeconds (1f);
		} else {
			yield return new WaitForSeconds (0.5f);
		}

		mIsAbleClickGameOverButton = false;
		StartCoroutine(SetButtonAbleAndShowInstlAd());
		if(pIsWin) {
			// Progress and stars are saved before GameOver.CreateGameOver builds the screen.
			GameWinDealWithData ();
		}
		mGameOverBugState=1;
		mGameOverBugStateTimeIndex=0;
		GameOver.CreateGameOver(pIsWin);
	}

	IEnumerator SetButtonAbleAndShowInstlAd()
	{
		yield return new WaitForSeconds(2.5f);
		mIsAbleClickGameOverButton=true;
		GameDefine.ShowInstlAd();
	}

	void GameWinDealWithData()
	{
		//处理游戏关卡进度
		ComputeGameLevel ();
		//处理游戏得星数量
		ComputeStarNum ();
	}
	
	void ComputeGameLevel()
	{
		// Progress advances only when this level is the furthest one reached, and it is capped at
		// kTotalLevelNum + 1 (25 with 24 levels), so replaying an earlier level changes nothing.
		if(GameDefine.GetGameLevelNum()==GameDefine.kCurrentGameLevel)
		{
			int tLevel=GameDefine.kCurrentGameLevel+1;
			if(tLevel>GameDefine.kTotalLevelNum)
            {
                //为兼容android引导系统，修改游戏进度值。
                tLevel=GameDefine.kTotalLevelNum+1;
            }  

			GameDefine.SetGameLevelNum(tLevel);
		}
	}
	
	void ComputeStarNum()
	{
		int tStarNum=1;
		float tPercent=mGameTimeIndex;
		int tTotalNum=GameUI.GetIntance().mTotalEnemyTankNum;
		// An enemy count of 0 or less is treated as 1, so the division below never divides by
		// zero.
		if(tTotalNum<=0)
		{
			tTotalNum=1;
		}
		// Average seconds per enemy: up to 6 gives 3 stars, up to 12 gives 2, and more gives 1.
		// Example: 60 s for 8 enemies averages 7.5, so the level earns 2 stars.
		float tPingJun=tPercent/tTotalNum;
		if(tPingJun<=6)
		{
			tStarNum=3;
		}
		else if(tPingJun<=12)
		{
			tStarNum=2;
		}
		else 
		{
			tStarNum=1;
		}
		
		int tSavedStarNum=GameDefine.GetStarNum(GameDefine.kCurrentGameLevel);
		// The stored star count only rises; a slower replay keeps the earlier best.
		if(tStarNum>tSavedStarNum)
		{
			GameDefine.SetStarNum(GameDefine.kCurrentGameLevel,tStarNum);
		}
	}
}
