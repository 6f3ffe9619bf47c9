/*
 * A scripted missile that waits hidden off-screen until the player's tank reaches a trigger point,
 * then plays its DOTweenPath from where it was placed. The trigger point is the path's last
 * waypoint, with radius mWidth / 2. After firing, contact with the player's tank deals 5 damage.
 * That contact, and MoveOver, both go through RemoveMissile, which spawns an explosion and
 * destroys the missile and its trail.
 */
using UnityEngine;
using DG.Tweening;

public class MissileBase : MonoBehaviour {

    protected bool mIsEnemy = true;
    protected GameObject mFollowParticle;
    private bool mIsFire = false;

    private Vector3 mRectPoint;
    private float mWidth = 0;
    private Vector3 mFirePoint;

    // Use this for initialization
    void Start()
    {
        int pWpsCount = GetComponent<DOTweenPath>().wps.Count;
        mWidth = 0.5f;
        // The path's final waypoint is used as the point the tank must come near to launch the
        // missile.
        mRectPoint = GetComponent<DOTweenPath>().wps[pWpsCount - 1];
        mFirePoint = transform.position;
        // The placed position is kept as the launch point, and the missile is parked at y = -1000
        // until it fires.
        transform.position = new Vector3(0, -1000, 0);
    }

    private void ListenTank()
    {
        // mIsFire makes the launch happen once only.
        if (mIsFire)
        {
            return;
        }

        // With mWidth 0.5, the tank must be within 0.25 units of the trigger point.
        if (Vector3.Distance(GameLayer.GetInstance().mTank.transform.position, mRectPoint) < mWidth * 0.5f)
        {
            transform.position = mFirePoint;
            GetComponent<DOTweenPath>().DOPlay();
            mFollowParticle = FollowParticle.CreateBallParticle(transform.position, 5);
            mIsFire = true;
        }
    }

    // Update is called once per frame
    virtual protected void Update () {
        ListenTank();
        if (mFollowParticle)
        {
            mFollowParticle.GetComponent<FollowParticle>().UpdateParticle(transform.position);
        }
	}

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!mIsFire)
        {
            return;
        }

        //拿到撞击到物体的Tag
        string pTag = collision.gameObject.tag;

        if (pTag == "MyTank")
        {
            collision.gameObject.GetComponent<BaseTank>().HurtByBullet(5);
            RemoveMissile();
        }
    }

    public void MoveOver()
    {
        RemoveMissile();
    }

    /// <summary>
    /// Virtual so subclasses can change how the missile is removed. Explosion type 2 is spawned
    /// before the object and its trail are destroyed.
    /// </summary>
    public virtual void RemoveMissile()
    {
        GameDefine.CreateBomb(2, transform.position);
        if (mFollowParticle)
        {
            Destroy(mFollowParticle);
        }
        Destroy(gameObject);
    }
}
