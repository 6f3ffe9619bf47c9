/*
 * The leaderboard scene. It labels the columns in the current language, shows the player's own
 * rank, and fills a scroll view with rows once the rank list string arrives. Awake clears
 * GameDefine.kAllPlayersRankInfo, so only data stored after the scene opens is shown. Each Update
 * sends a single rank request when SendMsg allows it, refreshes the own-rank label, and parses the
 * list the first time it is non-null. Rows are built by cloning mTextObject into the scroll view's
 * Content, one text per column.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row, filled from three consecutive fields of the rank string: name, country,
/// then level.
/// </summary>
class PlayerRankInfo
{
    public string mName;
    public string mCountry;
    public int mGameLevel;
}

public class RankScene : MonoBehaviour {

    [SerializeField]
    private GameObject mTextObject;

    /// <summary>
    /// The four header texts inside Content serve as position templates. Each cloned row reuses
    /// their x values and starts from the first one's y.
    /// </summary>
    private GameObject[] mLabelObject = new GameObject[4];
    private float[] mX = new float[4];

    private Text mRankLabel;
    private bool mIsShowRank = false;
    private bool mIsSendAsk = false;
    private GameObject mContent;
    private GameObject mScrollView;
    private float mY;
    private float mWordHeight;
    private float mScale = 0.7f;
    private Vector2 mContentSize;
    private Canvas mCanvas;

    private List<PlayerRankInfo> mPlayerRankInfoList = new List<PlayerRankInfo>();

	// Use this for initialization
    void Awake()
    {
        GameDefine.kGameScene = GameScene.kInRank;
        // Cleared so that a list left from an earlier visit is not parsed before the new reply
        // arrives.
        GameDefine.kAllPlayersRankInfo = null;
        mRankLabel = transform.Find("MyRank").gameObject.GetComponent<Text>();
        mCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        InitScrollView();
        GameObject pBackButton = transform.Find("CloseButton").gameObject;
        pBackButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClickButton(pBackButton);
        }
        );
        ShowMyRank();
        SetLauguage();
    }

    void Start()
    {
        // With no network, an open-network dialog is shown; the request in SendAsk still waits on
        // SendMsg.mIsAbleSendMsg.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            TCDlg.CreateDlg(DlgType.kDlgOpenNet, string.Empty);
        }
    }

    void InitScrollView()
    {
        mScrollView = transform.Find("Panel/ScrollView").gameObject;
        mContent = transform.Find("Panel/ScrollView/Viewport/Content").gameObject;
        mLabelObject[0] = mContent.transform.Find("No").gameObject;
        mLabelObject[1] = mContent.transform.Find("Name").gameObject;
        mLabelObject[2] = mContent.transform.Find("Country").gameObject;
        mLabelObject[3] = mContent.transform.Find("GameLevel").gameObject;

        for (int i = 0; i < 4; i++)
        {
            mX[i] = mLabelObject[i].GetComponent<RectTransform>().localPosition.x;
        }

        mY = mLabelObject[0].GetComponent<RectTransform>().localPosition.y;
        // Row spacing is 1.3 times the label height, scaled by the 0.7 text scale. A 40-high label
        // gives rows 36.4 apart.
        mWordHeight = mLabelObject[0].GetComponent<RectTransform>().rect.height * 1.3f * mScale;
        mContentSize = mContent.GetComponent<RectTransform>().sizeDelta;
        float pLayerWidth = mScrollView.GetComponent<RectTransform>().sizeDelta.x;

        float pAspectRatio = Screen.height * 1.0f / Screen.width;

        // The view height is the width times the screen's height/width ratio, plus the view's
        // local y and 10. For example, width 600 on a 1920x1080 portrait screen with y = -200
        // gives about 876.7.
        float pLayerHeight = pLayerWidth * pAspectRatio + mScrollView.GetComponent<RectTransform>().localPosition.y + 10;
        mScrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(pLayerWidth, pLayerHeight);
    }

    void OnClickButton(GameObject pObject)
    {
        TCSound.PlaySound(SoundType.kButtonSound);
        // While a dialog is open, the close button only plays its sound.
        if (GameDefine.kIsShowDlg)
        {
            return;
        }

        GameDefine.kGameScene = GameScene.kInMainMenu;
        SceneManager.LoadScene("MainMenu");
    }

	// Update is called once per frame
	void Update () {
        // Android back key on non-iOS builds. Unlike the close button, this leaves
        // GameDefine.kGameScene unchanged.
        if (GameDefine.kIOS == false && Input.GetKey(KeyCode.Escape))
        {
            SceneManager.LoadScene("MainMenu");
        }

        SendAsk();
        // Refreshed every frame so a rank number updated by the server reply appears without any
        // other trigger.
        ShowMyRank();
        ListenRankInfo();
	}

    private void ShowMyRank()
    {
        if (GameDefine.kLauguage == GameLauguage.kChina)
        {
            mRankLabel.text = "您的当前排名: " + GameDefine.kMyGameRankNum.ToString() + "  [仅统计在线玩家]";
        }
        else if (GameDefine.kLauguage == GameLauguage.kTaiwan)
        {
            mRankLabel.text = "您的當前排名: " + GameDefine.kMyGameRankNum.ToString() + "  [僅統計線上玩家]";
        }
        else
        {
            mRankLabel.text = "Your Rank: " + GameDefine.kMyGameRankNum.ToString() + "  ( In Online Players )";
        }
    }

    void SendAsk()
    {
        // Only one rank request is sent per visit to the scene.
        if (mIsSendAsk)
        {
            return;
        }

        if (SendMsg.mIsAbleSendMsg)
        {
            mIsSendAsk = true;
            SendMsg.SendRankAsk();
        }
    }

    void ListenRankInfo()
    {
        if (mIsShowRank)
        {
            return;
        }

        if (GameDefine.kAllPlayersRankInfo == null)
        {
            return;
        }

        string pStr = GameDefine.kAllPlayersRankInfo;
        // Set before parsing, so the list is parsed and shown once even if it produces no rows.
        mIsShowRank = true;

        // Parsing skips the first four characters. Each field runs from pIndex up to the next '|'
        // or '>'. For "xxxxAmy|CN|12>", the fields read are "Amy", "CN" and "12", and pIndex ends
        // at 14, the string length.
        int pIndex = 4;
        int pLen = pStr.Length;
        List<string> pList = new List<string>();

        while(pIndex < pLen)
        {
            // The search starts one character past pIndex, so every field taken is at least one
            // character long.
            int i = 1;
            bool pIsGoOut = false;
            // A field with no '|' or '>' after it is never added, and the reading ends there.
            while (pIsGoOut == false && pIndex + i < pLen)
            {
                if (pStr[pIndex + i] == '|' || pStr[pIndex + i] == '>')
                {
                    string pWord = pStr.Substring(pIndex, i);
                    pList.Add(pWord);

                    pIndex = pIndex + i + 1;
                    pIsGoOut = true;
                }
                else
                {
                    i++;
                }
            }
            if (pIsGoOut == false)
            {
                break;
            }
        }

        pIndex = 0;
        PlayerRankInfo pData = null;
        // Words are consumed three at a time: the first of each group creates and stores a new
        // row, and the next two fill in its country and level.
        foreach (var pWord in pList)
        {
            pIndex++;
            if (pIndex == 1)
            {
                pData = new PlayerRankInfo();
                pData.mName = pWord;
                mPlayerRankInfoList.Add(pData);
            }
            else if (pIndex == 2)
            {
                pData.mCountry = pWord;
            }
            else if (pIndex == 3)
            {
                pData.mGameLevel = GameDefine.GetIntByString(pWord);
                pIndex = 0;
            }
        }
        LoadLabel();
    }

    void LoadLabel()
    {
        int pIndex = 0;
        foreach(var pObject in mPlayerRankInfoList)
        {
            // Row n is placed n steps below the template row, so the first rank shares the
            // header's y.
            float pY = mY - pIndex * mWordHeight;
            InitText(new Vector3(mX[0], pY, 0), (pIndex + 1).ToString());
            InitText(new Vector3(mX[1], pY, 0), pObject.mName);
            InitText(new Vector3(mX[2], pY, 0), pObject.mCountry);
            InitText(new Vector3(mX[3], pY, 0), pObject.mGameLevel.ToString());
            pIndex++;
        }
        // Content height is rows times row spacing, so the scroll range covers every row. For
        // example, 20 rows at 36.4 give 728.
        mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(mContentSize.x, pIndex * mWordHeight);
    }

    void InitText(Vector3 pVec, string pWord)
    {
        // Passing false to SetParent keeps the computed local position inside Content.
        GameObject pText = Instantiate(mTextObject, pVec, Quaternion.identity);
        pText.transform.SetParent(mContent.transform, false);
        pText.GetComponent<Text>().text = pWord;
        pText.transform.localScale = new Vector3(mScale, mScale, mScale);
        if (pWord.Length >= 12)
        {
            pText.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    /// <summary>
    /// Column headers get Simplified Chinese, Traditional Chinese, or English text for any other
    /// language setting.
    /// </summary>
    void SetLauguage()
    {
        string[] pWord = new string[4];
        Text[] pText = new Text[4];
        pText[0] = transform.Find("Panel/No").GetComponent<Text>();
        pText[1] = transform.Find("Panel/Name").GetComponent<Text>();
        pText[2] = transform.Find("Panel/Country").GetComponent<Text>();
        pText[3] = transform.Find("Panel/GameLevel").GetComponent<Text>();

        if (GameDefine.kLauguage == GameLauguage.kChina)
        {
            pWord[0] = "排名";
            pWord[1] = "昵称";
            pWord[2] = "国家/地区";
            pWord[3] = "过关数目";
        }
        else if (GameDefine.kLauguage == GameLauguage.kTaiwan)
        {
            pWord[0] = "排名";
            pWord[1] = "昵稱";
            pWord[2] = "國家/地區";
            pWord[3] = "過關數目";
        }
        else
        {
            pWord[0] = "No";
            pWord[1] = "NAME";
            pWord[2] = "REGION";
            pWord[3] = "LEVEL";
        }

        for (int i = 0; i < 4; i++)
        {
            pText[i].text = pWord[i];
        }
    }
}
