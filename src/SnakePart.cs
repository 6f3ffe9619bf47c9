/*
 * Switches a part's sprite between two body frames every 0.3 seconds and leaves parts marked as
 * head alone.
 */
using UnityEngine;

public class SnakePart : MonoBehaviour
{
    [SerializeField]
    private SnakeType mSnakeType = SnakeType.kBody;
    private Sprite mBodySprite = null;
    private float mTimeIndex = 0;

    private void Start()
    {
        // The starting frame is picked at random, so parts can be out of step; the pick only
        // reaches the renderer at the first toggle, which shows the other frame.
        int pRand = GameDefine.GetRandNum(0, 2);
        if (pRand == 0)
        {
            mBodySprite = GameRes.GetInstance().mSnakeSpriteBody01;
        }
        else
        {
            mBodySprite = GameRes.GetInstance().mSnakeSpriteBody02;
        }
    }

    private void Update()
    {
        UpdateSprite();
    }

    private void UpdateSprite()
    {
        if(mSnakeType == SnakeType.kHead)
        {
            return;
        }

        mTimeIndex = mTimeIndex + Time.deltaTime;

        if(mTimeIndex >= 0.3f)
        {     
            // Resetting to zero rather than subtracting drops any overshoot, so each frame lasts
            // at least 0.3 seconds.
            mTimeIndex = 0;

            if (mBodySprite == GameRes.GetInstance().mSnakeSpriteBody01)
            {
                mBodySprite = GameRes.GetInstance().mSnakeSpriteBody02;
            }
            else
            {
                mBodySprite = GameRes.GetInstance().mSnakeSpriteBody01;
            }

            GetComponent<SpriteRenderer>().sprite = mBodySprite;
        }        
    }
}
