/*
 * Shows one modal dialog at a time on the scene's Canvas, with a yes and a no button and text
 * chosen by dialog type and language. CreateDlg refuses while GameDefine.kIsShowDlg is set;
 * otherwise it loads the TCDlg prefab, attaches this component and calls AwakeDlg, which wires the
 * buttons, fills in the text and plays a short pop-in scale. The yes button runs the action for
 * the type and closes the dialog, and RemoveDlg clears the shared flag so the next dialog can
 * open.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class TCDlg : MonoBehaviour
{
    private DlgType mDlgType = 0;

    private Text mWord = null;

    public static void CreateDlg(DlgType pType, string msg = "")
    {
        if (GameDefine.kIsShowDlg)
        {
            return;
        }

		// Only RemoveDlg clears this flag, so every dialog must close through it or no further
		// dialog can open.
		GameDefine.kIsShowDlg = true;

        GameObject pNewObj = (GameObject)Instantiate(Resources.Load("Prefabs/TCDlg"));
        GameObject pUI = GameObject.Find("Canvas");

        // Passing false keeps the prefab's local layout under the Canvas instead of keeping its
        // world position.
        pNewObj.transform.SetParent(pUI.transform, false);

        pNewObj.AddComponent<TCDlg>();
        pNewObj.GetComponent<TCDlg>().AwakeDlg(pType, msg);
    }

    private void AwakeDlg(DlgType pType, string msg)
    {
        // The prefab must have children named Text, YesButton and NoButton.
        mWord = transform.Find("Text").GetComponent<Text>();
        transform.Find("YesButton").GetComponent<Button>().onClick.AddListener(OnClickYes);
        transform.Find("NoButton").GetComponent<Button>().onClick.AddListener(OnClickNo);

        InitDlgWord(pType, msg);

        transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

        Vector3 pVec01 = new Vector3(1.25f, 1.25f, 1.25f);
        Vector3 pVec02 = new Vector3(1.2f, 1.2f, 1.2f);

        float pRate = Screen.height * 1.0f / Screen.width;
        // Screens whose height divided by width is below 1.55 get smaller targets: a screen 768
        // wide and 1024 high gives about 1.33, so the pop goes to 1.0 and then 0.96 instead of
        // 1.25 and then 1.2; a screen 1080 wide and 1920 high gives 1.78 and keeps the full size.
        if (pRate < 1.55)
        {
            pVec01 = pVec01 * 0.8f;
            pVec02 = pVec02 * 0.8f;
        }

        Sequence s = DOTween.Sequence();
        // The dialog starts at 0.6, grows to the larger size in 0.1 seconds, then settles back
        // slightly in 0.02 seconds.
        s.Append(transform.DOScale(pVec01, 0.1f)).
        Append(transform.DOScale(pVec02, 0.02f));
    }

    private void InitDlgWord(DlgType pType, string msg)
    {
        mDlgType = pType;

        // Types not listed here keep the prefab's own text, and msg is used only for kDlgShowMsg.
        if (mDlgType == DlgType.kDlgGamelience)
        {
            mWord.text = GetWord(0);
        }
        else if (mDlgType == DlgType.kDlgCommentGame)
        {
            mWord.text = GetWord(1);
        }
        else if (mDlgType == DlgType.kDlgOpenNet)
        {
            mWord.text = GetWord(2);
        }
        else if (mDlgType == DlgType.kDlgTipInputName)
        {
            mWord.text = GetWord(3);
        }
        else if (mDlgType == DlgType.kDlgNewerTip)
        {
            mWord.text = GetWord(4);
        }
        else if (mDlgType == DlgType.kDlgSetName)
        {
            ShowUserNewName();
        }
        else if(mDlgType == DlgType.kDlgNewGameAd)
        {
            mWord.text = GameDefine.kMyNewGameName;
        }
        else if(mDlgType == DlgType.kDlgShowMsg)
        {
            mWord.text = msg;
        }
    }

    private void ShowUserNewName()
    {
        // Moves InputWord to its next candidate name and shows it, so each press of No on the name
        // dialog offers another name.
        InputWord.ChangeNameIndex();
        string pName = InputWord.GetUserName();
        string pWord = string.Empty;

        if (GameDefine.kLauguage == GameLauguage.kChina)
        {
            pWord = "您的新昵称为:\n" + pName + "\n您喜欢吗？";
        }
        else if (GameDefine.kLauguage == GameLauguage.kTaiwan)
        {
            pWord = "您的新昵稱為:\n" + pName + "\n您喜歡嗎？";
        }
        else
        {
            pWord = "Your New Nickname Is:\n" + pName + "\nDo you like it ?";
        }

        mWord.text = pWord;
    }

    private string GetWord(int i)
    {
        // Only indices 0 to 4 are filled, and InitDlgWord calls GetWord with just those.
        string[] pWord = new string[6];

        if(GameDefine.kLauguage == GameLauguage.kChina)
        {
            pWord[0] = "当前版本太旧了,请及时更新游戏!";
            pWord[1] = "如果您喜欢我们的游戏，请给个好评吧。";
            pWord[2] = "请打开网络，您才可以上传分数以及查看排名";
            pWord[3] = "您可以随时点击昵称来修改";
            pWord[4] = "点击屏幕，发射小球，吃掉所有星星，游戏则胜利";
        }
        else if (GameDefine.kLauguage == GameLauguage.kTaiwan)
        {
            pWord[0] = "當前版本太舊了,請及時更新遊戲!";
            pWord[1] = "如果您喜歡我們的遊戲，請給個好評吧。";
            pWord[2] = "請打開網絡，您才可以上傳分數以及查看排名";
            pWord[3] = "您可以隨時點擊昵稱來修改";
            pWord[4] = "點擊屏幕，發射小球，吃掉所有星星，遊戲則勝利";
        }
        else
        {
            pWord[0] = "Update game,please!";
            pWord[1] = "If you like this game,please comment it";
            pWord[2] = "Open net,you can view rank";
            pWord[3] = "You can click nickname to change it";
            pWord[4] = "Click screen to lanch ball, eat all stars,you will win game";
        }

        return pWord[i];
    }

    private void OnClickYes()
    {
        TCSound.PlaySound(SoundType.kButtonSound);

        if (mDlgType == DlgType.kDlgGamelience)
        {
            if (GameDefine.kIOS)
            {
                // Opens this game's link for the current platform.
                UnityCall.OpenUrl(GameDefine.kThisGameLink_IOS);
            }
            else
            {
                UnityCall.OpenUrl(GameDefine.kThisGameLink_Android);
            }
        }
        else if(mDlgType == DlgType.kDlgCommentGame)
        {
            // Stores 888 under the PlayersComment key before opening the comment flow.
            PlayerPrefs.SetInt("PlayersComment", 888);
            UnityCall.PlayersComment();
        }
        else if(mDlgType == DlgType.kDlgOpenNet)
        {
            UnityCall.OpenPhoneNetSetting();
        }
        else if (mDlgType == DlgType.kDlgNewGameAd)
        {
            UnityCall.OpenUrl(GameDefine.kMyNewGameLink);
        }
        else if(mDlgType == DlgType.kDlgSetName)
        {
            InputWord.SetUserNewName();
        }

        // RemoveDlg clears kIsShowDlg at once, even though Destroy takes effect later, and that
        // lets the follow-up dialog below open.
        RemoveDlg();

        if(mDlgType == DlgType.kDlgSetName)
        {
            CreateDlg(DlgType.kDlgTipInputName);
        }
    }

    private void OnClickNo()
    {
        TCSound.PlaySound(SoundType.kButtonSound);

        // On the name dialog, No keeps the dialog open and offers a new name instead of closing.
        if (mDlgType == DlgType.kDlgSetName)
        {
            ShowUserNewName();          
        }
        else
        {
            RemoveDlg();
        }
    }

    private void RemoveDlg()
    {
        Destroy(gameObject);
        GameDefine.kIsShowDlg = false;
    }
}
