/*
 * Runs the main menu screen. Awake sets up the game, wires the child buttons named 1 to 6 to
 * OnClickButton, localizes texts, starts the intro tweens and stores itself for GetIntance.
 * OnClickButton loads scenes, calls GameDefine.ShowMyGameAD, toggles sound through the paired
 * icons 4 and 5, or opens the game center view. Update shows the online player count or a
 * no-network text each frame, and quits on Escape outside iOS.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {
    Text mPlayerNumLable;

    [SerializeField]
    private Sprite mWord;
    /// <summary>
    /// Set in Awake, so GetIntance returns null until this menu has woken.
    /// </summary>
    static MainMenu pIntance = null;
    private GameObject mSoundObject;
    private GameObject mSoundOn;
    private GameObject mSoundOff;
    public static MainMenu GetIntance() {
        return pIntance;
    }

    void Awake() {
        Application.targetFrameRate = 60;
        GameDefine.kGameScene = GameScene.kInMainMenu;
        GameDefine.InitGame();
        // The sound icons must be found and UpdateSoundSprite must run before ObjectMove, which
        // tweens whichever icon mSoundObject holds.
        mSoundOn = transform.Find("4").gameObject;
        mSoundOff = transform.Find("5").gameObject;
        UpdateSoundSprite();
        MainMenu.pIntance = this;
        // ShowNoNet writes to this label, so it is looked up first.
        mPlayerNumLable = this.transform.Find("PlayerNum").GetComponent<Text>();
        ShowNoNet();
        SetLauguage();
        int n = 6;
        for (int n1 = 0; n1 < n; n1++) {
            // pObject is declared inside the loop body, so each listener captures its own button
            // rather than the last one.
            GameObject pObject = transform.Find((n1 + 1).ToString()).gameObject;
            pObject.GetComponent<Button>().onClick.AddListener(() => {
                OnClickButton(pObject);
            });
        }
        // Button 6 is hidden outside iOS, but its listener stays attached.
        if (!GameDefine.kIOS) {
            GameObject pLeaderBoard = transform.Find("6").gameObject;
            pLeaderBoard.SetActive(false);
        }
        UpdateWord();
        ObjectMove();
        GameDefine.PlayerComment();
    }

    void UpdateWord() {
        int n = 3;
        for (int n1 = 1; n1 <= n; n1 ++) {
            string pPath1 = n1.ToString() + "/Image";
            string pPath2 = "Sprite/NewUI/Menu/M_Word0" + n1.ToString();
            GameObject pWord = transform.Find(pPath1).gameObject;
            Sprite pSprite = (Sprite)Resources.Load(GameDefine.GetPicNameByName(pPath2), typeof(Sprite));
            pWord.GetComponent<Image>().sprite = pSprite;
            if (GameDefine.kLauguage == GameLauguage.kChina) {
                // This multiplies the current scale, so each call shrinks the text again; Awake
                // calls it once.
                pWord.transform.localScale = pWord.transform.localScale * 0.7f;
            }
        }
    }

    void UpdateSoundSprite() {
        if (TCSound.mIsAblePlayEffect) {
            mSoundOn.SetActive(true);
            mSoundOff.SetActive(false);
            mSoundObject = mSoundOn;
        }
        else {
            mSoundOn.SetActive(false);
            mSoundOff.SetActive(true);
            mSoundObject = mSoundOff;
        }
    }

    void ObjectMove() {
        GameObject pWord = transform.Find("Word").gameObject;
        Vector3 pVec1 = pWord.transform.localScale;
        pWord.transform.localScale = pVec1 * 3;

        // The title starts at three times its scale and tweens back in 0.35 seconds.
        pWord.transform.DOScale(pVec1, 0.35f);

        GameObject pObject1 = transform.Find("1").gameObject;
        float pX1 = pObject1.transform.position.x;
        float pY1 = pObject1.transform.position.y;
        // Buttons 1 and 3 start 15 units to the left and button 2 starts 15 units to the right.
        // Each slides back in 0.5 seconds with z set to 0.
        pObject1.transform.position = new Vector3(pX1 - 15, pY1,0);
        pObject1.transform.DOMove(new Vector3(pX1, pY1,0), 0.5f);

        GameObject pObject2 = transform.Find("2").gameObject;
        float pX2 = pObject2.transform.position.x;
        float pY2 = pObject2.transform.position.y;
        pObject2.transform.position = new Vector3(pX2 + 15, pY2,0);
        pObject2.transform.DOMove(new Vector3(pX2, pY2,0), 0.5f);

        GameObject pObject3 = transform.Find("3").gameObject;
        float pX3 = pObject3.transform.position.x;
        float pY3 = pObject3.transform.position.y;
        pObject3.transform.position = new Vector3(pX3 - 15, pY3,0);
        pObject3.transform.DOMove(new Vector3(pX3, pY3,0), 0.5f);

        float pX4 = mSoundObject.transform.position.x;
        float pY4 = mSoundObject.transform.position.y;
        mSoundObject.transform.position = new Vector3(pX4 - 5, pY4,0);
        mSoundObject.transform.DOMove(new Vector3(pX4, pY4,0), 0.5f);

        if (GameDefine.kIOS) {
            GameObject pObject4 = transform.Find("6").gameObject;
            float pX = pObject4.transform.position.x;
            float pY = pObject4.transform.position.y;
            pObject4.transform.position = new Vector3(pX + 5, pY,0);
            pObject4.transform.DOMove(new Vector3(pX, pY,0), 0.5f);
        }
    }

    void OnClickButton(GameObject pObject) {
        if (GameDefine.kIsShowDlg) {
            return;
        }
        // Buttons 4 and 5 play their click after the new sound state is applied; the others play
        // it first.
        if (pObject.name != "4" && pObject.name != "5") {
            TCSound.PlaySound(SoundType.kButtonSound);
        }
        if (pObject.name == "1") {
            SceneManager.LoadScene("SelectScene");
        }
        else if (pObject.name == "2") {
            SceneManager.LoadScene("RankScene");
        }
        else if (pObject.name == "3") {
            GameDefine.ShowMyGameAD();
        }
        else if (pObject.name == "4") {
            // Icon 4 is shown while sound is on, so pressing it turns sound off; icon 5 does the
            // reverse.
            SetSoundEffect(false);
            TCSound.PlaySound(SoundType.kButtonSound);
        }
        else if (pObject.name == "5") {
            SetSoundEffect(true);
            TCSound.PlaySound(SoundType.kButtonSound);
        }
        else if (pObject.name == "6") {
            UnityCall.ShowGameCenter();
        }
    }

    void SetSoundEffect(bool pVar) {
        // Effects and music share one switch, and the state is saved with TCSound.WriteSoundState.
        TCSound.mIsAblePlayEffect = pVar;
        TCSound.mIsAblePlayMusic = pVar;
        UpdateSoundSprite();
        TCSound.WriteSoundState();
    }

    void LabelShowWord(int pNum) {
        if (GameDefine.kLauguage == GameLauguage.kChina) {
            mPlayerNumLable.text = "当前在线玩家数目为:" + pNum;
        }
        else if (GameDefine.kLauguage == GameLauguage.kTaiwan) {
            mPlayerNumLable.text = "當前線上玩家數目為:" + pNum;
        }
        else {
            mPlayerNumLable.text = "Online Players: " + pNum;
        }

    }
    
    // Update is called once per frame
    void Update () {
        if (!GameDefine.kIOS) {
            if (Input.GetKey(KeyCode.Escape)) {
                Application.Quit();
            }
        }
	    // Without a connection, the label shows the no-net text each frame. With one, it shows the
	    // count only when it is above zero and otherwise keeps its last text.
	    if (!SendMsg.mIsAbleSendMsg) {
                ShowNoNet();
        }
        else {
            if (GameDefine.kCurrentPlayerNum > 0) {
                LabelShowWord(GameDefine.kCurrentPlayerNum);
            }
        }
	}

    void ShowNoNet()
    {
        if (GameDefine.kLauguage == GameLauguage.kChina) {
            mPlayerNumLable.text = "未连接网络";
        }
        else if (GameDefine.kLauguage == GameLauguage.kTaiwan) {
            mPlayerNumLable.text = "未連接網路";
        }
        else {
            mPlayerNumLable.text = "No Net";
        }
    }

    /// <summary>
    /// Only the placeholder of the name input field is localized here; the button words come from
    /// UpdateWord.
    /// </summary>
    void SetLauguage() {
        Text pPlaceholder = transform.Find("InputField/Placeholder").GetComponent<Text>();
        if (GameDefine.kLauguage == GameLauguage.kChina) {
            pPlaceholder.text = "点击输入昵称";
        }
        else if (GameDefine.kLauguage == GameLauguage.kTaiwan) {
            pPlaceholder.text = "點擊輸入昵稱";
        }
        else {
            pPlaceholder.text = "Click To Input";
        }

    }
}
