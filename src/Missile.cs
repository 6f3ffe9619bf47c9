/*
 * A homing missile that flies a two-point Catmull-Rom DOTween path, first to an intermediate point
 * and then to where the target was. Each time it reaches the first waypoint, Update shifts the
 * second waypoint forward and re-reads the target's current position. It then restarts the tween,
 * so the missile keeps chasing a moving tank. A hit on the opposing side's tank or bullet asks the
 * target's BaseTank to remove the missile. base.Update keeps the trail particle on the missile.
 */
using UnityEngine;
using DG.Tweening;

public class Missile : MissileBase {

    private float mSpeed = 8.0f;

    private float mTimeIndex = 0;
    private int mWayIndex = 0;
    private Vector3[] mWayPointsVec = new Vector3[2];
    private bool mIsMissileFly = false;
    private GameObject mTargetObject;

    /// <summary>
    /// Spawns the prefab at pVec1. pVec2 becomes the first waypoint and pTarget is the tank to
    /// chase; pIsEnemy decides which tags it may hit.
    /// </summary>
    public static GameObject CreateMissile(Vector3 pVec1, Vector3 pVec2, GameObject pTarget, bool pIsEnemy)
    {
        GameObject pObject = Instantiate(Resources.Load("Prefabs/Tank/Missile")) as GameObject;
        pObject.transform.position = pVec1;
        pObject.GetComponent<Missile>().InitMissile(pVec2, pTarget, pIsEnemy);
        return pObject;
    }

    void Start()
    {
       
    }

    private void InitMissile(Vector3 pVec2, GameObject pTarget, bool pIsEnemy)
    {
        mIsEnemy = pIsEnemy;
        mTargetObject = pTarget;
        mWayPointsVec[0] = pVec2;        
        // The second waypoint is a snapshot of the target's position at launch, not a live
        // reference.
        mWayPointsVec[1] = mTargetObject.transform.position;
        //此处是为了解决火箭到达地图边缘的问题，在Missile1时会有此问题
        if (mWayPointsVec[1].x > MyCamera.mCameraWidth)
        {
            mWayPointsVec[1].x = 0;
        }

        MissileBeginFly();
        mFollowParticle = FollowParticle.CreateBallParticle(transform.position, 5);
        pTarget.GetComponent<BaseTank>().mFollowMissileList.Add(gameObject);
    }

    private void MissileMoveOver()
    {
        mIsMissileFly = false;
    }

    private void MissileBeginFly()
    {
        // A tween that is still running is killed first, so two paths never move the same
        // transform at once.
        if (mIsMissileFly)
        {
            transform.DOKill(false);
        }
        mIsMissileFly = true;
        // Duration is length divided by speed to keep roughly 8 units per second. For example, 4
        // units to the waypoint plus 12 to the target gives 2 seconds.
        float pMoveTime = GetDistance() / mSpeed;
        //LookAt后面的值是即将到达目标点的方向
        transform.DOPath(mWayPointsVec, pMoveTime, PathType.CatmullRom, PathMode.TopDown2D, 10).SetEase(Ease.Linear).SetLookAt(0.001f).OnComplete(MissileMoveOver);
    }

    /// <summary>
    /// This sums the two straight legs. The Catmull-Rom curve through the same points is at least
    /// this long, so actual speed is slightly above mSpeed.
    /// </summary>
    private float GetDistance()
    {
        float pDistance = Vector3.Distance(transform.position, mWayPointsVec[0]);
        float pMidDis = Vector3.Distance(mWayPointsVec[0], mWayPointsVec[1]);
        pDistance += pMidDis;

        return pDistance;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        //拿到撞击到物体的Tag
        string pTag = collision.gameObject.tag;

        bool pIsBomb = false;

        if (pTag == "MyTank" && mIsEnemy == true)
        {
            collision.gameObject.GetComponent<BaseTank>().HurtByBullet(5);
            pIsBomb = true;
        }

        if (pTag == "EnemyTank" && mIsEnemy == false)
        {
            collision.gameObject.GetComponent<BaseTank>().HurtByBullet(10);
            pIsBomb = true;
        }

        // An opposing bullet destroys the missile without dealing damage. A bullet on the same
        // side passes through.
        if (pTag == "Bullet" && collision.gameObject.GetComponent<Bullet>().mIsEnemy != mIsEnemy)
        {
            pIsBomb = true;
        }

        if (pIsBomb)
        {
            mTargetObject.GetComponent<BaseTank>().RemoveMissile(gameObject);
        }
    }

    protected override void Update()
    {
        // Nothing happens until InitMissile has set a target, and nothing happens once the target
        // is destroyed.
        if (mTargetObject == null)
        {
            return;
        }

        float pDist = Vector3.Distance(transform.position, mWayPointsVec[0]);
        //到达中间点的时候，更换路线
        if (pDist < 0.1)
        {
            mWayPointsVec[0] = mWayPointsVec[1];
            mWayPointsVec[1] = mTargetObject.transform.position;

            if (mWayPointsVec[1].x > MyCamera.mCameraWidth)
            {
                mWayPointsVec[1].x = 0;
            }

            MissileBeginFly();
        }

        base.Update();
    }
}
