/*
 * Plays a bomb explosion as a sprite animation with the same timing, repeat and removal rules as
 * TCAnimate, but it reads its frames from GameRes.mBombListArray instead of loading them. The bomb
 * number picks the frame list and is 1-based, so 2 selects the list at index 1. Until RunAnimate
 * has run, mIsAblePlay stays false and Update does nothing.
 */
using UnityEngine;

public class TCBomb : MonoBehaviour
{
    private float mTimeVar = 0;
    private bool mIsAblePlay = false;
    private float mTimeIndex = 0;
    private int mCurrentFrame = 0;
    private bool mIsRemove = false;
    private int mBombNum = 1;
    private int mRepeatNum = 1;
    private SpriteRenderer mSpriteRender = null;


    public static GameObject CreateAnimate(Vector3 pVec, int pBombNum, float pTimeVar, int pReapeatNum, string pLayerName, bool pIsRemove, float pScale)
    {
        GameObject pNewObj = new GameObject();
        pNewObj.transform.position = pVec;

        pNewObj.AddComponent<TCBomb>();
        pNewObj.GetComponent<TCBomb>().RunAnimate(pBombNum, pTimeVar, pReapeatNum, pLayerName, pIsRemove, pScale);

        return pNewObj;
    }

    private void RunAnimate(int pBombNum, float pTimeVar, int pReapeatNum, string pLayerName, bool pIsRemove, float pScale)
    {
        mBombNum = pBombNum;

        gameObject.AddComponent<SpriteRenderer>();
        gameObject.GetComponent<SpriteRenderer>().sortingLayerName = pLayerName;
        transform.localScale = new Vector3(pScale, pScale, pScale);

        mIsAblePlay = true;
        mTimeVar = pTimeVar;
        mIsRemove = pIsRemove;
        mTimeIndex = 0;
        mCurrentFrame = 0;
        mRepeatNum = pReapeatNum;
        mSpriteRender = GetComponent<SpriteRenderer>();

        // Shows the first frame of the chosen list at once, before any time passes.
        mSpriteRender.sprite = GameRes.GetInstance().mBombListArray[mBombNum - 1][0];
    }

    private void Update()
    {
        if (GameDefine.kIsGamePause)
        {
            return;
        }

        if (!mIsAblePlay)
        {
            return;
        }

        if (mSpriteRender && GameRes.GetInstance().mBombListArray[mBombNum - 1].Count > 0)
        {
            mTimeIndex = mTimeIndex + Time.deltaTime;
            if (mTimeIndex >= mTimeVar)
            {
                mCurrentFrame++;
                // At the end of the list the object is destroyed if asked; otherwise it wraps to
                // frame 0 and counts down the repeats, and a count of zero or less loops for ever.
                if (mCurrentFrame >= GameRes.GetInstance().mBombListArray[mBombNum - 1].Count)
                {
                    if (mIsRemove)
                    {
                        Destroy(gameObject);
                        return;
                    }

                    mCurrentFrame = 0;

                    if (mRepeatNum > 0)
                    {
                        mRepeatNum--;

                        if (mRepeatNum == 0)
                        {
                            mIsAblePlay = false;
                        }
                    }
                }

                mSpriteRender.sprite = GameRes.GetInstance().mBombListArray[mBombNum-1][mCurrentFrame];
                // Any time past mTimeVar is dropped, so each frame lasts at least that long.
                mTimeIndex = 0;
            }
        }
    }
}
