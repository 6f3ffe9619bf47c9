/*
 * Swings the "GunPoint" child back and forth about z at 30 degrees per second between -90 and 90,
 * reversing at each bound.
 */
using UnityEngine;

public class EnemyGun : MonoBehaviour {

    // able to rotate ---------------------
    private bool mIsAbleRotate;

    // EneryBall --------------------------
    [SerializeField]
    private GameObject mEnemyBall;

    // gun object -------------------------
    private GameObject mGun;

    // angle ------------------------------
    private float mAngle;
    private bool mIsAngleAdd = true;
    private float mMaxAngle = 90;
    private float mMinAngle = -90;

    private void Awake()
    {
        mGun = transform.Find("GunPoint").gameObject;
        mAngle = mGun.transform.localEulerAngles.z;
    }

    // Update is called once per frame
    void Update () {

        // The direction flips only after a bound is reached or passed, so the angle can overshoot
        // by up to one frame's step, for example 0.5 degrees at 60 frames per second.
        float rv = Time.deltaTime * 30;
        if (mIsAngleAdd)
        {
            mAngle += rv;
            if(mAngle >= mMaxAngle)
            {
                mIsAngleAdd = false;
            }
        }
        else
        {
            mAngle -= rv;
            if(mAngle <= mMinAngle)
            {
                mIsAngleAdd = true;
            }
        }

        mGun.transform.localEulerAngles = new Vector3(0, 0, mAngle);
    }
}
