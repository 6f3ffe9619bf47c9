/*
 * A mine that arms when the player's tank touches it, blinks between two sprites at a shrinking
 * interval, and then explodes. OnCollisionEnter2D sets mIsStart, which lets Update drive
 * UpdateSprite. When the interval falls to zero or below, mIsRedSprite freezes the blinking on the
 * second sprite. The MineBomb coroutine then damages the tank if it is close enough and destroys
 * the mine.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Mine : MonoBehaviour {

    /// <summary>
    /// Seconds between sprite swaps, starting at 0.3. It drops by 0.1 after every fourth swap, so
    /// the blinking speeds up until the value reaches zero or below and the mine detonates.
    /// </summary>
    private float mTimeVar = 0.3f;
    private bool mIsStart = false;
    private float mTimeIndex = 0;
    private Sprite mSprite;
    private int mNum = 0;
    private bool mIsRedSprite = false;

	// Use this for initialization
	void Start () {
        // mSprite holds the sprite last shown so ChangeSprite can toggle between the two.
        mSprite = GameRes.GetInstance().mMine01;
	}
	
	// Update is called once per frame
	void Update () {
	    if (!mIsStart)
        {
            return;
        }

        UpdateSprite();
	}

    private void UpdateSprite()
    {
        if (mIsRedSprite)
        {
            return;
        }
        mTimeIndex += Time.deltaTime;
        if (mTimeIndex >= mTimeVar)
        {
            mNum++;
            mTimeIndex = 0;
            if (mNum >= 4)
            {
                mNum = 0;
                mTimeVar -= 0.1f;
            }
            ChangeSprite();

            if (mTimeVar <= 0)
            {
                // Setting this stops UpdateSprite, so the red sprite stays up during the
                // coroutine's 0.25 second delay.
                mIsRedSprite = true;
                GetComponent<SpriteRenderer>().sprite = GameRes.GetInstance().mMine02;
                StartCoroutine(MineBomb());
            }
        }
    }

    private void ChangeSprite()
    {
        if (mSprite == GameRes.GetInstance().mMine01)
        {
            mSprite = GameRes.GetInstance().mMine02;
        }
        else
        {
            mSprite = GameRes.GetInstance().mMine01;
        }
        GetComponent<SpriteRenderer>().sprite = mSprite;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the first contact with the tank arms the mine; later collisions are ignored.
        if (mIsStart)
        {
            return;
        }

        string pTag = collision.gameObject.tag;

        if (pTag == "MyTank")
        {
            mIsStart = true;
            ChangeSprite();
        }
    }

    private IEnumerator MineBomb()
    {
        yield return new WaitForSeconds(0.25f);
        HurtTank(transform.position);
        GameDefine.CreateBomb(3, transform.position);
        Destroy(gameObject);
    }

    private void HurtTank(Vector3 pVec)
    {
        float pMaxDis = 3;
        int pHp = 5;
        // The tank takes 5 damage only if its centre is within 3 units of the mine.
        if (Vector3.Distance(pVec, GameLayer.GetInstance().mTank.transform.position) < pMaxDis)
        {
            GameLayer.GetInstance().mTank.GetComponent<BaseTank>().HurtByBullet(pHp);
        }
    }
}
