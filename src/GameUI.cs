/*
 * In-game HUD, published as a singleton. It shows the level number, the enemies remaining and
 * three ammo counters built with TCNum, and it keeps the ammo counts for three types. AddBullet
 * and a failed UseBullet make an ammo icon blink, driven from Update. A failed use also shows a
 * throttled "collect ammo" message. SetEnemyTankNum sets the enemy total and recomputes the
 * starting ammo from it. KillOneEnemyTank counts kills and ends the level with a win once the
 * total is reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the most recently awoken HUD is the one returned.
    /// </summary>
    private static GameUI pIntance;

    [HideInInspector]
    public int mTotalEnemyTankNum;
    /// <summary>
    /// Kills since Awake; the displayed remaining count is mTotalEnemyTankNum minus this.
    /// </summary>
    private int mKillEnemyTankNum = 0;

    private GameObject mEnemyNumObject;

    /// <summary>
    /// Indexes 0 to 2 map to the child objects named "1", "2" and "3" and to ammo types A, B and C.
    /// </summary>
    private GameObject[] mBulletObject = new GameObject[3];
    private GameObject[] mBulletNumObject = new GameObject[3];
    [HideInInspector]
    public int[] mBulletNum = new int[3];

    /// <summary>
    /// Cleared for 0.35s after each message, so at most one warning shows in that window.
    /// </summary>
    private bool mIsAbleShowWord = true;

    /// <summary>
    /// Per-slot blink state: time since the last toggle, the current alpha, and the toggle count,
    /// where -1 means not blinking.
    /// </summary>
    private float[] mTransparentTimeIndex = new float[3];
    private float[] mTransparentVar = new float[3];
    private int[] mTransparentNum = new int[3];

    public static GameUI GetIntance()
    {
        return pIntance;
    }

    private void Awake()
    {
        pIntance = this;

        mBulletNum[0] = 0;
        mBulletNum[1] = 0;
        mBulletNum[2] = 0;

        Vector3 pVec3;

        pVec3 = transform.Find("LevelFont/LevelNum").transform.position;
        string pText = GameDefine.kCurrentGameLevel.ToString();
        GameObject pLevelObject = TCNum.CreateNum(new Vector2(0f, 0.5f), pVec3, 1, pText, GameObject.Find("Canvas/GameUI"));
        pLevelObject.transform.localScale = new Vector3(50f, 50f, 50f);


        pVec3 = transform.Find("EnemyNumUI/Point").transform.position;
        // Shows whatever mTotalEnemyTankNum holds at Awake; SetEnemyTankNum later replaces it.
        pText = mTotalEnemyTankNum.ToString();
        mEnemyNumObject = TCNum.CreateNum(new Vector2(0f, 0.5f), pVec3, 1, pText, GameObject.Find("Canvas/GameUI"));
        mEnemyNumObject.transform.localScale = new Vector3(50f, 50f, 50f);

        transform.Find("PauseButton").GetComponent<Button>().onClick.AddListener(LoadPauseGame);

        for (int i = 0; i < 3; i++)
        {
            // The "N/Point" child is only a position marker. The number is created at its
            // position, and then the marker is destroyed.
            string pTemp = (i + 1) + "/Point";
            mBulletObject[i] = transform.Find((i + 1).ToString()).gameObject;

            pVec3 = transform.Find(pTemp).gameObject.transform.position;
            pText = mBulletNum[i].ToString();
            mBulletNumObject[i] = TCNum.CreateNum(new Vector2(0f, 0.5f), pVec3, 1, pText, GameObject.Find("Canvas/GameUI"));
            mBulletNumObject[i].transform.localScale = new Vector3(50f, 50f, 50f);

            Destroy(transform.Find(pTemp).gameObject);
        }

        for (int i = 0; i < 3; i++)
        {
            InitTransparent(i);
        }
    }

    /// <summary>
    /// True only when no slot has a positive count.
    /// </summary>
    public bool IsBulletOver()
    {
        for (int i = 0; i < 3; i++)
        {
            if (mBulletNum[i] > 0)
            {
                return false;
            }
        }

        return true;
    }

    private void InitTransparent(int i)
    {
        mTransparentTimeIndex[i] = 0f;

        mTransparentVar[i] = 1f;

        mTransparentNum[i] = -1;
    }

    private void SetTransparent(int i, float pVar)
    {
        Color pColor = mBulletObject[i].GetComponent<Image>().color;
        mBulletObject[i].GetComponent<Image>().color = new Color(pColor.r, pColor.g, pColor.b, pVar);

        mBulletNumObject[i].GetComponent<TCNum>().SetTransparent(pVar);
    }

    /// <summary>
    /// While a slot is blinking, its alpha flips between 1 and 0 every 0.4s. On the 11th flip the
    /// count passes 10 and InitTransparent stops the blink with alpha 1, which is then applied. The
    /// icon therefore ends fully visible after about 4.4 seconds.
    /// </summary>
    private void UpdateTransparent()
    {
        for(int i = 0; i < 3; i++ )
        {
            if (mTransparentNum[i] != -1)
            {
                mTransparentTimeIndex[i] += Time.deltaTime;

                if (mTransparentTimeIndex[i] > 0.4f)
                {
                    mTransparentTimeIndex[i] = 0f;
                    mTransparentNum[i]++;

                    if (mTransparentVar[i] > 0.8f)
                    {
                        mTransparentVar[i] = 0.0f;
                    }
                    else
                    {
                        mTransparentVar[i] = 1f;
                    }

                    if (mTransparentNum[i] > 10)
                    {
                        InitTransparent(i);
                    }

                    SetTransparent(i, mTransparentVar[i]);
                }
            }
        }
    }

    /// <summary>
    /// pType counts from 0 here; values outside 0 to 2 are ignored. Each call restarts the blink
    /// count at 0, even if a blink is already running.
    /// </summary>
    public void AddBullet(int pType, int pNum)
    {
        if (pType >= 0 && pType <= 2)
        {
            mTransparentNum[pType] = 0;

            mBulletNum[pType] += pNum;
            mBulletNumObject[pType].GetComponent<TCNum>().ShowNewNum(mBulletNum[pType].ToString());
        }
    }

    public bool UseBullet(int pType)
    {
        // pType here counts from 1, unlike AddBullet; any value outside 1 to 3 falls back to ammo
        // A.
        pType -= 1;
        if( pType < 0 || pType > 2 )
        {
            pType = 0;
        }

        // When empty, the count is left unchanged; the icon starts blinking and a warning is
        // shown.
        if (mBulletNum[pType] <= 0)
        {
            mTransparentNum[pType] = 0;
            ShowWord( pType );
            return false;
        }
        mBulletNum[pType] -= 1;
        mBulletNumObject[pType].GetComponent<TCNum>().ShowNewNum(mBulletNum[pType].ToString());

        return true;
    }

    /// <summary>
    /// pType is already 0-based here and indexes the message for the current language. The text is
    /// created at screen centre, 60% up the screen, and handed to FlyWord with a target 100 local
    /// units above where it was placed.
    /// </summary>
    private void ShowWord(int pType)
    {
        if(mIsAbleShowWord == false )
        {
            return;
        }

        string[] pWord = new string[3];

        if ( GameDefine.kLauguage == GameLauguage.kChina )
        {
            pWord[0] = "A弹不足，请尽快收集";
            pWord[1] = "B弹不足，请尽快收集";
            pWord[2] = "C弹不足，请尽快收集";
        }
        else if (GameDefine.kLauguage == GameLauguage.kTaiwan)
        {
            pWord[0] = "A彈不足，請儘快收集";
            pWord[1] = "B彈不足，請儘快收集";
            pWord[2] = "C彈不足，請儘快收集";
        }
        else {
            pWord[0] = "Please collect Bullet A";
            pWord[1] = "Please collect Bullet B";
            pWord[2] = "Please collect Bullet C";
        }

        Vector3 pVec = new Vector3(Screen.width * 0.5f, Screen.height * 0.6f, 0);
        pVec = Camera.main.ScreenToWorldPoint(pVec);
        pVec.z = 0;

        GameObject pObject = GameLayer.GetInstance().CreateTextObject(pWord[pType], pVec);

        pVec = pObject.transform.localPosition;
        pVec.y += 100;
        FlyWord.CreateShowWord(pObject, 1f, pVec, true);

        // Blocks further messages until SetAbleShowWord clears this 0.35s later.
        mIsAbleShowWord = false;
        StartCoroutine(SetAbleShowWord());
    }

    IEnumerator SetAbleShowWord()
    {
        yield return new WaitForSeconds(0.35f);

        mIsAbleShowWord = true;
    }

    /// <summary>
    /// The button sound always plays. Pausing is refused while the game is over, already paused, or
    /// showing a dialog. The pause flag is set before the pause panel is created.
    /// </summary>
    private void LoadPauseGame()
    {
        TCSound.PlaySound(SoundType.kButtonSound);

        if (GameDefine.kIsGameOver == true || GameDefine.kIsGamePause == true)
        {
            return;
        }

        if (GameDefine.kIsShowDlg == true )
        {
            return;
        }

        GameDefine.kIsGamePause = true;
        PauseGame.CreatePauseGame();
    }

    /// <summary>
    /// Besides updating the enemy display, this overwrites all three ammo counts with the starting
    /// values for the new total, discarding any current counts.
    /// </summary>
    public void SetEnemyTankNum(int pNum)
    {
        mTotalEnemyTankNum = pNum;
        mEnemyNumObject.GetComponent<TCNum>().ShowNewNum(mTotalEnemyTankNum.ToString());


        UpdateBulletNum();
    }

    private void UpdateBulletNum()
    {
        InitBulletNum();

        for (int i = 0; i < 3; i++)
        {
            mBulletNumObject[i].GetComponent<TCNum>().ShowNewNum(mBulletNum[i].ToString());
        }
    }

    /// <summary>
    /// The total to deal is 20 per enemy tank, split 40%, 10% and 50% across types A, B and C and
    /// divided by each type's damage, then multiplied by 1.5, truncated and raised by 1. For
    /// example, 10 tanks give 200; if mBulletHurtA were 10, type A gets 200 × 0.4 / 10 = 8, then
    /// 12, then 13. With no tanks, each type gets 1.
    /// </summary>
    private void InitBulletNum()
    {
        int pResetNum = 20 * 1;
        float pAllReset = pResetNum * mTotalEnemyTankNum;

        float pReset1 = (pAllReset * 0.4f) / Bullet.mBulletHurtA;
        float pReset2 = (pAllReset * 0.1f) / Bullet.mBulletHurtB;
        float pReset3 = (pAllReset * 0.5f) / Bullet.mBulletHurtC;




        mBulletNum[0] = (int)(pReset1 * 1.5) + 1;
        mBulletNum[1] = (int)(pReset2 * 1.5) + 1;
        mBulletNum[2] = (int)(pReset3 * 1.5) + 1;
    }

    /// <summary>
    /// A prop is spawned, EnemyManager's live-tank count drops by one, and the remaining count is
    /// redrawn. The win is triggered once kills reach the total.
    /// </summary>
    public void KillOneEnemyTank()
    {
        EatPropManager.GetInstance().CreatePropWhenDestoryEnemyTank();

        EnemyManager.GetIntance().mCurretnExsitTankNum -= 1;
        mKillEnemyTankNum += 1;
        string pTemp = (mTotalEnemyTankNum - mKillEnemyTankNum).ToString();
        mEnemyNumObject.GetComponent<TCNum>().ShowNewNum(pTemp);

        if( mKillEnemyTankNum >= mTotalEnemyTankNum )
        {
            GameLayer.GetInstance().LoadGameOver(true);
        }
    }

    private void Update()
    {
        UpdateTransparent();
    }

    /// <summary>
    /// Builds a sign sprite and a number for pHurt at pVec. GL_AddFlag is scaled 0.8 when pIsAdd,
    /// otherwise GL_PlusFlag is scaled 0.6. The sign is moved left by half its sprite bounds width.
    /// Both objects are handed to FlyWord with targets one unit higher.
    /// </summary>
    public void AddFlyPic(bool pIsAdd, int pHurt, Vector3 pVec)
    {
        Vector3 pBasicVec = pVec;
        Vector3 pNumVec = pBasicVec;

        float pWidth = 0.6f;
        GameObject pObject = new GameObject();
        pObject.AddComponent<SpriteRenderer>();

        Sprite pSprite;
        if (pIsAdd == true)
        {
            pSprite = Resources.Load("Sprite/NewUI/GameUI/GL_AddFlag", typeof(Sprite)) as Sprite;
            pObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else
        {
            pSprite = Resources.Load("Sprite/NewUI/GameUI/GL_PlusFlag", typeof(Sprite)) as Sprite;
            pObject.transform.localScale = new Vector3(pWidth, pWidth, pWidth);
        }

        pObject.GetComponent<SpriteRenderer>().sprite = pSprite;
        // Placed on the "UILayer" sorting layer because this is a world-space SpriteRenderer, not
        // a canvas image.
        pObject.GetComponent<SpriteRenderer>().sortingLayerName = "UILayer";

        float pRealWidth = pObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        pBasicVec.x -= pRealWidth * 0.5f;
        pObject.transform.position = pBasicVec;

        GameObject pNumObject = TCNum.CreateNum(new Vector2(0f, 0.5f)
            , pNumVec, 2, pHurt.ToString(), null);
        pNumObject.transform.position = pNumVec;
        pNumObject.transform.localScale = new Vector3(pWidth, pWidth, pWidth);

        FlyWord.CreateShowWord(pObject, 1f, new Vector3(pBasicVec.x, pBasicVec.y + 1, 0f), false);
        FlyWord.CreateShowWord(pNumObject, 1f, new Vector3(pNumVec.x, pNumVec.y + 1, 0f), false);
    }
}
