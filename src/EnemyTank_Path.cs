/*
 * Makes an enemy tank patrol a closed loop of axis-aligned waypoints read from its "Path" child.
 * Awake caches the waypoints and disables patrolling for good if any leg, including the closing
 * leg from last to first, is neither horizontal nor vertical. It then places the tank on the first
 * point and heads for the next. While on the path, random and collision turns are suppressed, and
 * Update snaps the tank to each waypoint it reaches. Once pushed off its leg, the tank wanders
 * like a normal enemy until it lies on some leg again and rejoins the loop there.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Result of IsRunOnPath: whether a position lies on a leg, and that position moved onto the leg's
/// line.
/// </summary>
public class BackPoint
{
   public bool mIsAbleBack;
   public Vector3 mPoint = new Vector3(0, 0, 0);
}

public class EnemyTank_Path : RotateTank {

    // current point num ------------------------
    private int mCurrentPointNum;
    // total point num
    private int mTotalPointNum;

    // list -------------------------------------
    private List<Vector3> mPointList = new List<Vector3>();

    // is run on path ---------------------------
    private bool mIsRunOnPath = true;

    // is in path to run ------------------------
    private bool mIsAbleRunOnPath = true;


    protected override void Awake()
    {
        // The path is read first because the positioning and the move below index mPointList; at
        // least one waypoint is required, since point 0 is read unconditionally.
        GetPath();

        base.Awake();

        // set position
        this.gameObject.transform.position = mPointList[0];

        // set direction and begin move
        BeginMove(GetMoveDirection(mPointList[mCurrentPointNum], GetNextTargtePoint()));
    }


    protected override void AutoChangeDirection()
    {
        // While following the path, random turns are skipped so the tank stays on its legs.
        if(mIsRunOnPath)
        {
            return;
        }

        base.AutoChangeDirection();      
    }


    // change direction -------------------------
    protected override void ChangeDirection()
    {
        // Likewise, collision turns are skipped while the tank is on the path.
        if (mIsRunOnPath)
        {
            return;
        }

        base.ChangeDirection();
    }

    // get path points list ---------------------
    private void GetPath()
    {
        GameObject pPointNode = transform.Find("Path").gameObject;
        mTotalPointNum = pPointNode.transform.childCount;
        for (int i = 0; i < mTotalPointNum; ++i)
        {
            // Waypoints are looked up by the child names "1", "2" and so on up to the child count,
            // so their order follows the names, not the hierarchy; a missing name makes Find
            // return null and the lookup throws.
            Vector3 pCurVec = pPointNode.transform.Find((i + 1).ToString()).gameObject.transform.position;
            mPointList.Add(pCurVec);
        }

        // check is in path
        for (int i = 0; i < mTotalPointNum - 1; ++i)
        {
            if (!IsTwoRight(mPointList[i], mPointList[i + 1]))
            {
                SetUnAbleRunOnPath();
            }
        }

        // The closing leg from the last point back to the first must also be straight; with a
        // single waypoint the point is compared with itself and passes.
        if (!IsTwoRight(mPointList[0], mPointList[mTotalPointNum - 1]))
        {
            SetUnAbleRunOnPath();
        }

        // destory path gameobject
        Destroy(pPointNode);
    }


    // set unable to run on path ----------------
    private void SetUnAbleRunOnPath()
    {
        // Clears both flags: mIsAbleRunOnPath stops Update from ever running the path logic again,
        // while mIsRunOnPath on its own lets the tank turn freely.
        mIsAbleRunOnPath = false;
        mIsRunOnPath = false;
    }

    // judge is two point in right line ----------
    private bool IsTwoRight(Vector3 pVec1, Vector3 pVec2)
    {
        // is right
        if(Mathf.Abs(pVec1.x - pVec2.x) < 0.05f)
        {
            return true;
        }
        if (Mathf.Abs(pVec1.y - pVec2.y) < 0.05f)
        {
            return true;
        }

        return false;
    }

    // get direction ---------------------------
    private MoveDirection GetMoveDirection(Vector3 pVec1, Vector3 pVec2)
    {
        // Down is the fallback when the points share neither axis; the vertical match is tested
        // last, so two coincident points also give down.
        MoveDirection pDirection = MoveDirection.kMoveDown;
        // The same tolerance as the path check in IsTwoRight.
        float ver = 0.05f;
        if (Mathf.Abs(pVec1.y - pVec2.y) < ver)
        {
            if (pVec2.x > pVec1.x)
            {
                pDirection = MoveDirection.kMoveRight;
            }
            else
            {
                pDirection = MoveDirection.kMoveLeft;
            }

        }

        if (Mathf.Abs(pVec1.x - pVec2.x) < ver)
        {
            if (pVec2.y > pVec1.y)
            {
                pDirection = MoveDirection.kMoveUp;
            }
            else
            {
                pDirection = MoveDirection.kMoveDown;
            }
        }

        return pDirection;
    }

    // judge is touch target position ---------------
    private bool IsReachTarget()
    {
        float curX = this.transform.position.x;
        float curY = this.transform.position.y;
        // The remaining distance along the heading is compared with 0.08, and an overshoot makes
        // it negative, so passing the target also counts. For example, heading up at y 4.95 toward
        // y 5.0 leaves 0.05, which counts as reached.
        float ver = 0.08f;

        if (mMoveDirection == MoveDirection.kMoveUp)
        {
            if ((GetNextTargtePoint()).y - curY < ver)
            {             
                return true;
            }
        }

        if (mMoveDirection == MoveDirection.kMoveDown)
        {
            if (curY - (GetNextTargtePoint()).y < ver)
            {
                return true;
            }
        }

        if (mMoveDirection == MoveDirection.kMoveRight)
        {
            if ((GetNextTargtePoint()).x - curX < ver)
            {
                return true;
            }
        }

        if (mMoveDirection == MoveDirection.kMoveLeft)
        {
            if (curX - (GetNextTargtePoint()).x < ver)
            {
                return true;
            }
        }

        return false;
    }

    // get next Target point ------------------
    private Vector3 GetNextTargtePoint()
    {
        // After the last waypoint the next target wraps to point 0, which closes the loop.
        if(mCurrentPointNum >= mTotalPointNum - 1)
        {
            return mPointList[0];
        }
        return mPointList[mCurrentPointNum + 1];
    }

    protected override void Update()
    {
        base.Update();

        // The path logic runs after base.Update and is skipped while frozen or not moving. Leaving
        // the leg is checked before arrival, so an off-path tank is never snapped to a waypoint.
        if (mIsAbleRunOnPath && mEnemyTankState == EnemyTankState.kMove && !mIsFrozen)
        {
            ListenRunOnPath();
            ListenReachTarget();        
        }
    }

    // listen is reach target position  -----------
    private void ListenReachTarget()
    {
        if (!mIsRunOnPath)
        {
            return;
        }

        if (IsReachTarget())
        {          
            if (mCurrentPointNum >= mTotalPointNum - 1)
            {
                mCurrentPointNum = 0;
            }
            else
            {
                mCurrentPointNum++;
            }

            // Snapping to the reached waypoint removes the drift left by the 0.08 tolerance before
            // the tank turns toward the following point.
            base.transform.position = mPointList[mCurrentPointNum];


            // set new direction
            BeginMove(GetMoveDirection(mPointList[mCurrentPointNum], GetNextTargtePoint()));
        }
    } 

    // listen is run on path -----------------------
    private void ListenRunOnPath()
    {
        if (mIsRunOnPath)
        {
            // The tank stays on the path while it is within the 0.1 band of its current leg; once
            // it leaves that band, mIsRunOnPath drops and normal enemy turning takes over.
            if (!IsRunOnPath(this.transform.position, mPointList[mCurrentPointNum], GetNextTargtePoint()).mIsAbleBack)
            {
                mIsRunOnPath = false;
            }
        }
        else
        {
            int num = 0;
            int minNum = -1;
            Vector3 vec1 = new Vector3(0, 0, 0);
            Vector3 vec2 = new Vector3(0, 0, 0);
            Vector3 backVec = transform.position;

            // Every leg is tested and a later match replaces an earlier one, so the closing leg,
            // tested after the loop, has the final say where legs meet.
            for (num = 0; num < mTotalPointNum - 1; ++num)
            {
                BackPoint back = IsRunOnPath(this.transform.position, mPointList[num], mPointList[num + 1]);
                if (back.mIsAbleBack)
                {
                    minNum = num;
                    vec1 = mPointList[num];
                    vec2 = mPointList[num + 1];
                    backVec = back.mPoint;
                }
            }


            BackPoint backP = IsRunOnPath(this.transform.position, mPointList[mTotalPointNum - 1], mPointList[0]);
            if (backP.mIsAbleBack)
            {
                minNum = mTotalPointNum - 1;
                vec1 = mPointList[mTotalPointNum - 1];
                vec2 = mPointList[0];
                backVec = backP.mPoint;
            }

            // listen is able back  --------------
            if (minNum != -1)
            {
                // can back
                MoveDirection dir = GetMoveDirection(vec1, vec2);
                // Rejoining makes the leg's start the current waypoint, so the leg's end becomes
                // the next target; when the closing leg matched, the next target wraps to point 0.
                BackToPath(backVec, dir, minNum);
            }
        }
    }

    // back to path ---------------------------
    private void BackToPath(Vector3 pVec, MoveDirection pMoveDirection, int i)
    {
        mCurrentPointNum = i;
        mIsRunOnPath = true;
        BeginMove(pMoveDirection);
    }

    // is back to path ------------------------
    private BackPoint IsRunOnPath(Vector3 pPoint, Vector3 pVec1, Vector3 pVec2)
    {
        MoveDirection dir = GetMoveDirection(pVec1, pVec2);
        float ver = 0.1f;

        BackPoint pBack = new BackPoint();

        // on is dirrection is x
        if (dir == MoveDirection.kMoveUp || dir == MoveDirection.kMoveDown)
        {
            // Example: the leg from (0,0) to (0,4) heads up, and a tank at (0.06, 2) is within 0.1
            // of x 0 and between -0.1 and 4.1 in y, so it counts, with the snapped point (0, 2).
            if (Mathf.Abs(pPoint.x - pVec1.x) < 0.1f)
            {
                if (dir == MoveDirection.kMoveUp && pPoint.y > pVec1.y - ver && pPoint.y < pVec2.y + ver)
                {
                    pBack.mIsAbleBack = true;
                }

                if (dir == MoveDirection.kMoveDown && pPoint.y > pVec2.y - ver && pPoint.y < pVec1.y + ver)
                {
                    pBack.mIsAbleBack = true;
                }

                if (pBack.mIsAbleBack)
                {
                    // The snapped point keeps the position along the leg and replaces the cross
                    // coordinate with the leg's.
                    pBack.mPoint = pPoint;
                    pBack.mPoint.x = pVec1.x;
                }
            }
        }

        // on is dirrection is y
        if (dir == MoveDirection.kMoveLeft || dir == MoveDirection.kMoveRight)
        {
            if (Mathf.Abs(pPoint.y - pVec1.y) < 0.1f)
            {
                if (dir == MoveDirection.kMoveRight && pPoint.x > pVec1.x - ver && pPoint.x < pVec2.x + ver)
                {
                    pBack.mIsAbleBack = true;
                }

                if (dir == MoveDirection.kMoveLeft && pPoint.x > pVec2.x - ver && pPoint.x < pVec1.x + ver)
                {
                    pBack.mIsAbleBack = true;
                }

                if (pBack.mIsAbleBack)
                {
                    pBack.mPoint = pPoint;
                    pBack.mPoint.y = pVec1.y;
                }
            }
        }

        return pBack;
    }

}
