/*
 * Builds the level-select screen. Level buttons are laid out in pages of 6×4 on one layer, each
 * page one screen width to the right of the last, with a row of page dots. The layer slides
 * between pages. In Awake, scale and area size are set before any button is placed, and the dots
 * are placed before SetPage. Levels above the saved maximum show a lock, and the others load
 * GameLayer with their number. mIsPageMove blocks paging and play during the 0.5s slide.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectGame:MonoBehaviour
{
	[HideInInspector]
	public int mCurrentPage = 1;


	[HideInInspector]
	public GameObject mMoveLayer;

	//每一页的按钮个数
	private int mPropY = 4;
	/// <summary>
	/// 6 columns by 4 rows gives 24 buttons per page.
	/// </summary>
	private int mPropX = 6;

	//页码区域的宽度和高度
	private float mAreaWidth = 0;
	private float mAreaHeight = 0;


	//移动Layer原始点
	private Vector3 mMoveLayerOriginVec;

	//总的页数
	private int mTotalPage = 0;

	//中间点的Y坐标
	private float mPointY = 0;


	//移动层是否可以移动
	[HideInInspector]
	public bool mIsPageMove = false;

	//选关
	[SerializeField]
	private GameObject mSLButton;

	//未开关卡
	[SerializeField]
	private GameObject mLock;

	//白色点
	private GameObject mWhitePoint;

	//按钮放大倍数
	private Vector3 mButtonScale = new Vector3(0.7f,0.7f,0.7f);

	//开放关卡数
	private int mMaxLevel = 1;

	//黑色点
	private List<GameObject> mBlackPointVec = new List<GameObject>();

	void Awake(){
		//改变帧数
		Application.targetFrameRate = 60;
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			TCDlg.CreateDlg (DlgType.kDlgOpenNet, string.Empty);
		}
		GameDefine.kGameScene = GameScene.kInSelect;

		// A fresh save opens level 1.
		if (GameDefine.GetGameLevelNum () == 0) {
			GameDefine.SetGameLevelNum (1);
		}

		mMaxLevel = GameDefine.GetGameLevelNum();

		mMoveLayer = this.transform.Find ("MoveLayer").gameObject;
		mMoveLayerOriginVec = mMoveLayer.transform.position;

		Button pButton = transform.Find ("CloseButton").GetComponent<Button> ();
		pButton.onClick.AddListener (MainMenu);

		// Rounds up: 50 levels give 49/24+1 = 3 pages, 48 give 2.
		mTotalPage = (GameDefine.kTotalLevelNum - 1) / (mPropX * mPropY) + 1;

		// Full visible height of the orthographic camera.
		mAreaHeight = Camera.main.GetComponent<Camera> ().orthographicSize * 2;

		//以高度为基准，宽度为高度乘宽度比
		float scale = Screen.width * 1.0f / Screen.height;

		ComputeScale ();

		mAreaWidth = mAreaHeight * scale;
		//底部条的坐标
		float targetY = this.transform.Find ("RectBottomFlag").transform.position.y;
		//得到除底部条和上面显示区域的空白高度
		mAreaHeight = mAreaHeight * 0.5f + Mathf.Abs (targetY);

		//每一页按钮初始化
		for (int i = 1; i <= mTotalPage; i++) {
			LoadButton (i);
		}

		//装载点
		LoadScrollPoint ();

		//初始化页面
		SetPage ();
	}

	private void ComputeScale(){
		mButtonScale = new Vector3 (0.55f, 0.55f, 0.55f);
		float scale = Screen.width * 1.0f / Screen.height;

		// Narrower screens get smaller buttons: 4:3 (1.33) gives 0.42, 16:10 (1.6) gives 0.5, 16:9
		// (1.78) gives 0.55.
		if (scale < 1.45) {
			mButtonScale = new Vector3 (0.42f, 0.42f, 0.42f);
		} else if (scale < 1.55) {
			mButtonScale = new Vector3 (0.45f, 0.45f, 0.45f);
		} else if (scale < 1.7) {
			mButtonScale = new Vector3 (0.5f, 0.5f, 0.5f);
		} else {
			mButtonScale = new Vector3 (0.55f, 0.55f, 0.55f);
		}
	}

	/// <summary>
	/// Loads the scroll point.
	/// </summary>
	private void LoadScrollPoint(){
		mWhitePoint = this.transform.Find ("WhitePoint").gameObject;
		GameObject pBlackPoint = this.transform.Find ("BlackPoint").gameObject;
		mPointY = mWhitePoint.transform.position.y;
		// The original black dot serves page 0 and is the template for the clones.
		mWhitePoint.transform.position = GetPointVec (0);
		pBlackPoint.transform.position = GetPointVec (0);
		mBlackPointVec.Add (pBlackPoint);
		for (int i = 1; i < mTotalPage; i++) {
			GameObject pPoint = Instantiate(pBlackPoint, GetPointVec(i), Quaternion.identity);
			pPoint.transform.SetParent (this.transform, true);
			pPoint.transform.localScale = new Vector3 (0.95f, 0.95f, 0.95f);
			mBlackPointVec.Add (pPoint);
		}
	}

	void Update () {
		if (!GameDefine.kIOS) {
			// Escape on non-iOS goes back to the main menu.
			if (Input.GetKey (KeyCode.Escape)) {
				SceneManager.LoadScene ("MainMenu");
			}
		}
	}

	private void UpdateWhitePoint(){
		mWhitePoint.transform.position = GetPointVec (mCurrentPage - 1);
		for (int i = 0; i < mTotalPage; i++) {
			mBlackPointVec [i].SetActive (true);
		}
		// The black dot under the white one is hidden.
		mBlackPointVec [mCurrentPage - 1].SetActive (false);
	}

	//取出点的数值点
	private Vector3 GetPointVec(int i){
		Vector3 pVec = new Vector3 (0, mPointY, 90);
		float sx = mAreaWidth / (mTotalPage * 2);
		// Dots are centred on x=0: width 10 with 3 pages gives sx≈1.67 and x at -1.67, 0 and 1.67.
		pVec.x = -(mTotalPage - 1) * 0.5f * sx + i * sx;
		return pVec;
	}

	/// <summary>
	/// Loads the button.
	/// </summary>
	private void LoadButton(int pageNum){


		float startX = 0.2f;
		float startY = 0.2f;


		//以浮点数为1个grid
		float stepX = (mAreaWidth - startX * 2) / (mPropX * 1f);
		float stepY = (mAreaHeight - startY * 2) / (mPropY * 1f);

		//第一个按钮的左上角
		float leftUpCornerX = -0.5f * mAreaWidth + startX + stepX * 0.5f + (pageNum - 1) * mAreaWidth;
		float leftUpCornerY = Camera.main.GetComponent<Camera> ().orthographicSize - (startY + stepY * 0.5f);

		for (int i = 0; i < mPropX; i++) {
			for (int j = 0; j < mPropY; j++) {
				// Row-major numbering: page 2, column 0, row 1 gives 6+0+1+24 = 31.
				int levelNum = j * mPropX + i + 1 + (pageNum-1) * mPropX * mPropY;
				if (levelNum <= GameDefine.kTotalLevelNum) {
					Vector3 pVec = new Vector3 (leftUpCornerX + i * stepX, leftUpCornerY - j * stepY, 0);
					InitButton (pVec, levelNum);
				}
			}
		}
	}

	private void PlayGame(GameObject pButton){
		if (!PlayerSlide.mIsAblePlayGame)
			return;
		if (mIsPageMove)
			return;
		TCSound.PlaySound (SoundType.kButtonSound);
		GameDefine.kGameScene = GameScene.kInGame;
		// The button's name holds its level number, set in InitButton.
		GameDefine.kCurrentGameLevel = int.Parse (pButton.name);
		SceneManager.LoadScene ("GameLayer");
	}

	//初始化
	private void InitButton(Vector3 pVec,int pLevelNum){

		if (pLevelNum > mMaxLevel) {
			GameObject pButton = Instantiate (mLock, pVec, Quaternion.identity);
			pButton.transform.SetParent (mMoveLayer.transform, true);
			pButton.transform.localScale = mButtonScale;
		} else {
			GameObject pButton = Instantiate (mSLButton, pVec, Quaternion.identity);
			pButton.transform.SetParent (mMoveLayer.transform, true);
			pButton.transform.localScale = mButtonScale;
			//按钮名字
			pButton.name = pLevelNum.ToString ();
			//设置页面数字
			Text pText = pButton.transform.Find ("Text").GetComponent<Text> ();
			pText.text = pLevelNum.ToString ();

			//注册按钮
			pButton.GetComponent<Button> ().onClick.AddListener (() => {
				PlayGame (pButton);
			});

			//初始化星座显示
			int starNum = GameDefine.GetStarNum (pLevelNum);
			for (int i = 1; i <= 3; i++) {
				string starName = "Star0" + i.ToString ();
				GameObject star = pButton.transform.Find (starName).gameObject;
				// Stars above the saved count are hidden; 2 stars hides Star03.
				if (i > starNum) {
					star.SetActive (false);
				}
			}
		}

	}

	//回到菜单
	private void MainMenu(){
		TCSound.PlaySound (SoundType.kButtonSound);
		SceneManager.LoadScene ("MainMenu");
	}



	//前一页
	public bool ClickPre(){
		if (mIsPageMove)
			return false;
		if (mCurrentPage > 1) {
			mCurrentPage--;
			ExcuteMovePage ();
			return true;
		}
		return false;
	}

	//后一页
	public bool ClickNext(){
		if (mIsPageMove)
			return false;
		if (mCurrentPage < mTotalPage) {
			mCurrentPage ++;
			ExcuteMovePage ();
			return true;
		}
		return false;
	}

	//初始化页面
	private void SetPage(){
		// Same position as ExcuteMovePage but set at once, without a tween.
		Vector3 pVec = new Vector3 (-(mCurrentPage - 1) * mAreaWidth, mMoveLayerOriginVec.y,mMoveLayerOriginVec.z);
		mMoveLayer.transform.position = pVec;
		UpdateWhitePoint ();
	}


	//执行移动
	public void ExcuteMovePage(){
		// Cleared only in PageMoveOver, when the tween finishes.
		mIsPageMove = true;
		Vector3 pVec = new Vector3 (-(mCurrentPage - 1) * mAreaWidth, mMoveLayerOriginVec.y,mMoveLayerOriginVec.z);
		float time = 0.5f;
		mMoveLayer.transform.DOMove (pVec, time).OnComplete (PageMoveOver);
		UpdateWhitePoint ();
	}

	private void PageMoveOver(){
		mIsPageMove = false;
	}
}
