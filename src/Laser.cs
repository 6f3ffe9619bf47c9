/*
 * A laser beam that stretches along its local x axis from a start point toward an end point, and
 * can then shrink back. InitLaser aims it and sets the target scale. Update steps the scale on
 * unpaused frames and sets mIsScaleOver at either end. SetScalePlus turns it to shrinking.
 */
using UnityEngine;

public class Laser : MonoBehaviour {

    private GameObject mLaser;
    [HideInInspector]
    public bool mIsScaleOver = false;
    private float mCurrentScale = 0;
    private bool mIsScaleAdd = true;
    private float mScaleSpeedVar = 1.5f;
    private float mMaxScale = 1;
    bool mIsAbleKill = true;

    float mScaleY = 1.5f;
    public void InitLaser(Vector3 pVec,Vector3 pEndPoint) {
        this.transform.position = pVec;
        mLaser = this.transform.Find("Laser").gameObject;
        GameDefine.SetAnchorPositionForFather(new Vector2(0,0.5f),pVec,gameObject,mLaser,false);
        float pWidth = mLaser.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        float pHeight = mLaser.GetComponent<SpriteRenderer>().sprite.bounds.size.y;
        // The collider spans the full sprite width and a fifth of its height. The half-width
        // offset starts it at the origin so it stretches with the x scale.
        GetComponent<BoxCollider2D>().size = new Vector2(pWidth,pHeight * 0.2f);
        GetComponent<BoxCollider2D>().offset = new Vector2(pWidth * 0.5f,0);
        float pAngle = TCVector.GetAngleTwoPoint(pVec,pEndPoint);
        this.transform.localEulerAngles = new Vector3(0,0,pAngle);
        float pDis = Vector3.Distance(pEndPoint,pVec);
        // For example, a 6-unit gap with a 2-unit-wide sprite gives 3, which is reached in 2
        // seconds at 1.5 per second.
        mMaxScale = pDis / pWidth;
        this.transform.localScale = new Vector3(mCurrentScale,mScaleY,1);
        mIsScaleOver = false;
        mIsScaleAdd = true;
    }

    public void SetScalePlus() {
        mIsScaleOver = false;
        mIsScaleAdd = false;
    }

    void Update() {
        if (GameDefine.kIsGamePause) {
            return;
        }

        if (mIsScaleOver) {
            return;
        }
            
        if (mIsScaleAdd) {
            mCurrentScale += mScaleSpeedVar * Time.deltaTime;
            if (mCurrentScale >= mMaxScale) {
                mIsScaleOver = true;
                mCurrentScale = mMaxScale;
            }
        }
        else {
            mCurrentScale -= mScaleSpeedVar * Time.deltaTime;
            if (mCurrentScale <= 0) {
                mIsScaleOver = true;
                mCurrentScale = 0;
            }
        }

     
        this.transform.localScale = new Vector3(mCurrentScale , mScaleY ,1);
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if (!mIsAbleKill) {
            return;
        }
        if (collision.gameObject.tag == "MyTank") {
            // Cleared before the damage is dealt, so each laser hurts the tank by 3 at most once.
            mIsAbleKill = false;
            collision.gameObject.GetComponent<Tank>().HurtByBullet(3);
        }
    }
}
