/*
 * Plays a frame-by-frame sprite animation on a new game object. CreateAnimate makes the object and
 * calls RunAnimate, which loads the frames from Resources and shows the first one. Update then
 * steps one frame each time the interval passes and stops while the game is paused. At the end of
 * a pass the object is destroyed if removal was asked for; otherwise it loops until the repeat
 * count runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class TCAnimate : MonoBehaviour
{
    private float mTimeVar = 0;
    private bool mIsAblePlay = false;
    private float mTimeIndex = 0;
    private int mCurrentFrame = 0;
    private bool mIsRemove = false;
    private int mRepeatNum = 1;
    private SpriteRenderer mSpriteRender = null;

    private readonly List<Sprite> mSpriteList = new List<Sprite>();

    public static GameObject CreateAnimate(Vector3 pVec, string pName, int pFrameNum, float pTimeVar, int pReapeatNum, string pLayerName, bool pIsRemove, float pScale)
    {
        GameObject pNewObj = new GameObject();
        pNewObj.transform.position = pVec;

        pNewObj.AddComponent<TCAnimate>();
        pNewObj.GetComponent<TCAnimate>().RunAnimate(pName, pFrameNum, pTimeVar, pReapeatNum, pLayerName, pIsRemove, pScale);

        return pNewObj;
    }

    private void RunAnimate(string pName, int pFrameNum, float pTimeVar, int pReapeatNum, string pLayerName, bool pIsRemove, float pScale)
    {
        gameObject.AddComponent<SpriteRenderer>();
        gameObject.GetComponent<SpriteRenderer>().sortingLayerName = pLayerName;
        transform.localScale = new Vector3(pScale, pScale, pScale);

        mSpriteList.Clear();
        for (int i = 0; i < pFrameNum; i++)
        {
            // Frame names get a two-digit, 1-based suffix: the name "Boom" with 3 frames loads
            // Boom01, Boom02 and Boom03.
            string pFrame = string.Format("{0:D2}", (i + 1));
            string pSpriteName = pName + pFrame;

            Sprite pNewSprite = Resources.Load(pSpriteName, typeof(Sprite)) as Sprite;
            mSpriteList.Add(pNewSprite);
        }

        mIsAblePlay = true;
        mTimeVar = pTimeVar;
        mIsRemove = pIsRemove;
        mTimeIndex = 0;
        mCurrentFrame = 0;
        mRepeatNum = pReapeatNum;
        mSpriteRender = GetComponent<SpriteRenderer>();

        mSpriteRender.sprite = mSpriteList[mCurrentFrame];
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

        if (mSpriteRender && mSpriteList.Count > 0)
        {
            mTimeIndex = mTimeIndex + Time.deltaTime;
            if (mTimeIndex >= mTimeVar)
            {
                mCurrentFrame++;
                if (mCurrentFrame >= mSpriteList.Count)
                {
                    if (mIsRemove)
                    {
                        Destroy(gameObject);
                        return;
                    }

                    mCurrentFrame = 0;

                    // A repeat count of zero or below never counts down, so the animation loops
                    // for good; with 2 it stops after two passes.
                    if (mRepeatNum > 0)
                    {
                        mRepeatNum--;

                        if (mRepeatNum == 0)
                        {
                            // Playback stops with frame 0 showing, because the index was reset
                            // before the sprite is set below.
                            mIsAblePlay = false;
                        }
                    }
                }

                mSpriteRender.sprite = mSpriteList[mCurrentFrame];
                // Resetting rather than subtracting means each frame shows for at least mTimeVar;
                // with 0.1 and 5 frames a pass takes about 0.5 seconds or a little more.
                mTimeIndex = 0;
            }
        }
    }
}
