/*
 * Builds and runs the end-of-level screen. CreateGameOver spawns the prefab held by GameRes under
 * the scene's "Canvas" and calls InitGameOver. InitGameOver records the result, plays the win or
 * lose sound, starts fireworks on a win, sends the level request, animates the panel in, sets its
 * sprites and wires its three buttons. While messages can be sent, Update rolls random numbers in
 * the rank text until the static mMyRank is nonzero and at least 30 rolls have shown, then
 * displays mMyRank. The buttons named "1", "2" and "3" open the rank scene, go to the main menu,
 * or replay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;



public class GameOver : MonoBehaviour
{
    /// <summary>
    /// Set once in InitGameOver; it chooses the win or lose sprite and whether Replay moves on to
    /// the next level.
    /// </summary>
    private bool mIsWin = false;
    private GameObject mRankText;
    /// <summary>
    /// Seconds since the last random roll; Update rolls once this reaches 0.05 and then resets it.
    /// </summary>
    private float mTimeIndex = 0f;
    /// <summary>
    /// Number of random rolls shown so far; the real rank can only appear after 30 of them.
    /// </summary>
    private int mRollNum = 0;

    /// <summary>
    /// Static, so code outside this class can assign it. InitGameOver resets it to 0, and Update
    /// reads 0 as "rank not known yet".
    /// </summary>
    public static int mMyRank = 0;
    private List< GameObject > mObjectList = new List< GameObject > ();

    /// <summary>
    /// Needs a live GameRes instance and an object named "Canvas". SetParent with
    /// worldPositionStays false keeps the prefab's local layout relative to the canvas instead of
    /// its world position.
    /// </summary>
    public static void CreateGameOver(bool pIsWin)
    {
        GameObject pObject = GameObject.Instantiate(GameRes.GetInstance().mGameOverObject
            , new Vector3(0, 0, 0), Quaternion.identity);
        GameObject pCanvas = GameObject.Find("Canvas");
        pObject.transform.SetParent(pCanvas.transform, false);
        pObject.GetComponent<GameOver>().InitGameOver(pIsWin);
    }

    /// <summary>
    /// mIsWin is assigned before ShowWord because ShowWord reads it to pick the sprite. ShowWord
    /// also caches mRankText, which Update uses. This runs right after Instantiate, before the
    /// first Update.
    /// </summary>
    private void InitGameOver(bool pIsWin)
    {
        GameDefine.kGameScene = GameScene.kInGameOver;
        if (pIsWin == true)
        {
            StartCoroutine(LoadFireWorks());

            TCSound.PlaySound(SoundType.kGameWinSound);
        }
        else {
            TCSound.PlaySound(SoundType.kGameLoseSound);
        }

        // Cleared before the level request is sent, so Update keeps rolling until a new nonzero
        // rank is stored.
        mMyRank = 0;
        mIsWin = pIsWin;

        SendMsg.SendGameLevelAsk();

        ObjectMove();
        ShowWord();
        SetButton();

        GameDefine.ReportUserLevel();
        UnityCall.ReportGameCenter( GameDefine.GetGameLevelNum() );

        UnityCall.ShowBanner();
    }

    /// <summary>
    /// Each element starts out of place and tweens back to the value read before the change. "Win"
    /// and "2" start at five times their scale and shrink back in 0.4s. "1" starts 15 world units
    /// to the left and "3" 15 to the right, and both slide back in 0.5s.
    /// </summary>
    private void ObjectMove()
    {
        GameObject pWin = transform.Find("Win").gameObject;

        Vector3 pScale = pWin.transform.localScale;

        pWin.transform.localScale = pScale * 5;

        pWin.transform.DOScale(pScale, 0.4f);


        GameObject pButtonRank = transform.Find("1").gameObject;

        float x = pButtonRank.transform.position.x;
        float y = pButtonRank.transform.position.y;

        // Both the start point and the tween target use z 0, so the button ends at z 0 whatever
        // its original z was.
        pButtonRank.transform.position = new Vector3(x - 15, y, 0);

        pButtonRank.transform.DOMove(new Vector3(x, y, 0), 0.5f);


        GameObject pButton2 = transform.Find("2").gameObject;
        Vector3 pScale2 = pButton2.transform.localScale;

        pButton2.transform.localScale = pScale2 * 5;

        pButton2.transform.DOScale(pScale2, 0.4f);


        GameObject pButtonReplay = transform.Find("3").gameObject;

        x = pButtonReplay.transform.position.x;
        y = pButtonReplay.transform.position.y;

        pButtonReplay.transform.position = new Vector3(x + 15, y, 0);

        pButtonReplay.transform.DOMove(new Vector3(x, y, 0), 0.5f);
    }


    private void ShowWord()
    {
        // Cached here because Update writes the rolling numbers into it every frame.
        mRankText = transform.Find("RankNum").gameObject;

        if( mIsWin == true )
        {
            string pName = GameDefine.GetPicNameByName("Sprite/NewUI/GameOver/GO_Win");
            Sprite pSprite = Resources.Load(pName, typeof(Sprite)) as Sprite;
            transform.Find("Win").gameObject.GetComponent<Image>().sprite = pSprite;
        }
        else
        {
            string pName = GameDefine.GetPicNameByName("Sprite/NewUI/GameOver/GO_Lose");
            Sprite pSprite = Resources.Load(pName, typeof(Sprite)) as Sprite;
            transform.Find("Win").gameObject.GetComponent<Image>().sprite = pSprite;
        }

        string pName3 = GameDefine.GetPicNameByName("Sprite/NewUI/GameOver/GO_Rank");
        Sprite pSprite3 = Resources.Load(pName3, typeof(Sprite)) as Sprite;
        transform.Find("Rank").gameObject.GetComponent<Image>().sprite = pSprite3;

        string pName4 = GameDefine.GetPicNameByName("Sprite/NewUI/GameOver/GO_NoNet");
        Sprite pSprite4 = Resources.Load(pName4, typeof(Sprite)) as Sprite;
        transform.Find("NoNet").gameObject.GetComponent<Image>().sprite = pSprite4;

        string pName5 = GameDefine.GetPicNameByName("Sprite/NewUI/GameOver/GO_AboutRank");
        Sprite pSprite5 = Resources.Load(pName5, typeof(Sprite)) as Sprite;
        transform.Find("AboutRank").gameObject.GetComponent<Image>().sprite = pSprite5;

        // When messages can be sent, the no-network image is hidden and the rank text stays.
        // Otherwise the rank text is hidden, and Update leaves it alone.
        if (SendMsg.mIsAbleSendMsg == true )
        {
            transform.Find("NoNet").gameObject.SetActive(false);
        }
        else {
            mRankText.SetActive(false);
        }
    }

    private void SetButton()
    {
        // pObject is declared inside the loop, so each listener captures its own button rather
        // than the last one found.
        for (int i = 0; i < 3; i++)
        {
            string pName = "" + (i + 1);
            GameObject pObject = transform.Find(pName).gameObject;
            pObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnClickButton(pObject);
            });
        }
    }

    private void OnClickButton(GameObject pObject)
    {
        // The click sound plays even when GameLayer.mIsAbleClickGameOverButton blocks the action.
        TCSound.PlaySound(SoundType.kButtonSound);
        if (GameLayer.mIsAbleClickGameOverButton == false)
        {
            return;
        }

        UnityCall.RemoveBanner();

        if (pObject.name == "1")
        {
            SceneManager.LoadScene("RankScene");
        }
        else if (pObject.name == "2")
        {
            SceneManager.LoadScene("MainMenu");
        }
        else if (pObject.name == "3")
        {
            Replay();
        }
    }

    private IEnumerator LoadFireWorks()
    {
        yield return new WaitForSeconds(0.3f);
        // (0, Screen.height) is the top-left screen corner. After conversion, only its world y is
        // kept: x is forced to 0 and z to 0.
        Vector3 pVec = new Vector3(0f, Screen.height, 0);
        pVec = Camera.main.ScreenToWorldPoint(pVec);
        pVec.x = 0;
        pVec.z = 0;


        TCParticle.CreateParticle(ParticleType.kFireworks, pVec);
    }

    private void Update()
    {
        // Written every frame for as long as this screen exists.
        GameLayer.mGameOverBugState = 2;

        if (SendMsg.mIsAbleSendMsg == true)
        {
            // Rolling continues while either condition holds. At 0.05s per roll, 30 rolls take at
            // least 1.5 seconds, so the real rank never appears sooner, even if it is already
            // known.
            if (mMyRank == 0 || mRollNum < 30)
            {
                if( mTimeIndex >= 0.05f )
                {
                    int pNum = GameDefine.GetRandNum(10, 100);
                    mRankText.GetComponent<Text>().text = "" + pNum;
                    mTimeIndex = 0f;
                    mRollNum++;
                }
            }
            else {
                mRankText.GetComponent<Text>().text = "" + mMyRank;
            }

            // The timer grows after the check, so the first roll waits until 0.05s have built up.
            mTimeIndex += Time.deltaTime;
        }
    }

    /// <summary>
    /// A win advances the level first. Any result outside 1 to kTotalLevelNum wraps to level 1. For
    /// example, with 50 levels, winning level 50 gives 51, which resets to 1.
    /// </summary>
    private void Replay()
    {
        if (mIsWin == true)
        {
            GameDefine.kCurrentGameLevel += 1;
        }

        if (GameDefine.kCurrentGameLevel > GameDefine.kTotalLevelNum
            || GameDefine.kCurrentGameLevel <= 0)
        {
            GameDefine.kCurrentGameLevel = 1;
        }

        SceneManager.LoadScene("GameLayer");
    }

    private int GetNum(int i)
    {
        // Returns 3 whatever i is.
        return 3;
    }
}
