/*
 * Drives an enemy tank on top of BaseTank. Awake marks it as an enemy, picks a random direction
 * and starts moving. Each Update first gives AutoChangeDirection a chance to turn, then runs the
 * base update. Turns come from a random timer or from touching anything not tagged "Bullet", and
 * all of them pass through BeginChangeDirection, which holds a 0.5 second cooldown. Inside the
 * on-screen direction and fire button areas, the new direction is drawn with uneven weights.
 */
using UnityEngine;
using System.Collections;

public class EnemyTank : BaseTank {

    // State ----------------------------------
    protected EnemyTankState mEnemyTankState;
    protected bool mIsAbleChangeDirection = true;

    // time for auto change direction ----------
    protected float mAutoChangeTimeIndex;

    // time for auto fire ----------------------
    protected float mAutoFireTimeIndex;






    protected override void Awake()
    {
        // mIsEnemy and mMoveDirection are set before base.Awake, so the base initialization
        // already sees them.
        mIsEnemy = true;

        // ramdom direction
        int r = GameDefine.GetRandNum(0, 4);
        mMoveDirection = (MoveDirection)(r);

        base.Awake();

        // move
        BeginMove(mMoveDirection);
    }



    // begin Move -----------------------------
    protected void BeginMove(MoveDirection pMoveDirection)
    {
        mEnemyTankState = EnemyTankState.kMove;
        Move(pMoveDirection, false);
    }

    protected override void Update()
    {
        AutoChangeDirection();
        base.Update();
    }

    // touch with other tank ---------------------------
    protected void OnCollisionStay2D(Collision2D collision)
    {
        // Bullet contacts are ignored here; any other ongoing contact asks for a turn every
        // physics step, and the cooldown limits how often that succeeds.
        if(collision.gameObject.tag == "Bullet")
        {
            return;
        }
        ChangeDirection();
    }


    // deal with obstruct ----------------------------
    protected override void DealWithObstruct()
    {

    }

    // auto change direction  ---------------------------
    protected virtual void AutoChangeDirection()
    {
        if (mIsDead || GameDefine.kIsGamePause)
        {
            return;
        }

        if (mEnemyTankState != EnemyTankState.kMove)
        {
            return;
        }

        mAutoChangeTimeIndex += Time.deltaTime;

        // change direction ----------
        if(mAutoChangeTimeIndex > 0.8)
        {
            // After 0.8 seconds without a turn, each frame gets a random draw that turns the tank
            // on a 1. Only BeginChangeDirection clears the timer, so once past 0.8 seconds it
            // keeps drawing every frame.
            int r = GameDefine.GetRandNum(0, 40);
            if (r == 1)
            {
                ChangeDirection();
            }
        }
    }


    // change Direction ------------------------
    protected virtual void ChangeDirection()
    {
        if(mEnemyTankState != EnemyTankState.kMove)
        {
            return;
        }

        if (!mIsAbleChangeDirection)
        {
            return;
        }
     

        // Redraws until the result differs from the current direction, so a successful turn always
        // changes heading.
        while (true)
        {
            // get new direction
            MoveDirection md = GetRandMoveDirection();
            if(mMoveDirection != md)
            {
                // can not in firebutton and directionbutton
                BeginChangeDirection(md);
                break;
            }
        }
    }

    // get rand move direction ------------------
    protected MoveDirection GetRandMoveDirection()
    {
        // if is in directionbutton -------
        if (IsInDirectionButton())
        {
            // Inside the direction button's area, draws of 0 to 1 give left, 2 to 3 down, 4 to 6
            // up and anything higher right, so right is most likely and left least.
            int r_d = GameDefine.GetRandNum(0, 10);
            if (r_d <= 1)
            {
                return MoveDirection.kMoveLeft;
            }
            if (r_d <= 3)
            {
                return MoveDirection.kMoveDown;
            }
            if (r_d <= 6)
            {
                return MoveDirection.kMoveUp;
            }
            return MoveDirection.kMoveRight;
        }
        // if is in firebutton -------
        if (IsInFireButton())
        {
            // Inside the fire button's area the weights are mirrored: right is least likely and
            // left most likely.
            int r_d = GameDefine.GetRandNum(0, 10);
            if (r_d <= 1)
            {
                return MoveDirection.kMoveRight;
            }
            if (r_d <= 3)
            {
                return MoveDirection.kMoveDown;
            }
            if (r_d <= 6)
            {
                return MoveDirection.kMoveUp;
            }
            return MoveDirection.kMoveLeft;
        }

        // else
        int r = GameDefine.GetRandNum(0, 4);
        return (MoveDirection)(r);
    }

    // begin change direction ------------------
    protected void BeginChangeDirection(MoveDirection pMoveDirection)
    {
        if(mIsDead || GameDefine.kIsGamePause)
        {
            return;
        }

        if (!mIsAbleChangeDirection)
        {
            return;
        }

        // BeginMove runs before the cooldown flag drops, since BeginMove itself does not check it.
        // Clearing mAutoChangeTimeIndex restarts the 0.8 second wait for the next random turn.
        BeginMove(pMoveDirection);
        mIsAbleChangeDirection = false;
        StartCoroutine(SetAbleChangeDirection());

        ResetObstructTime();
        mAutoChangeTimeIndex = 0;
    }

    // is in directionButton ---------------------
    protected bool IsInDirectionButton()
    {
        return GameLayer.GetInstance().mDirectionButton.GetComponent<DirectionButton>().IsInRect(this.transform.position);
    }

    // is in firebutton --------------------------
    protected bool IsInFireButton()
    {
        return GameLayer.GetInstance().mFireButton.GetComponent<FireButton>().IsInRect(this.transform.position);
    }

    // set able change direction -----------------
    IEnumerator SetAbleChangeDirection()
    {
        // Re-enables turning 0.5 seconds after a turn. Because the flag blocks new turns until
        // then, at most one of these coroutines is pending at a time.
        yield return new WaitForSeconds(0.5f);
        mIsAbleChangeDirection = true;
    }


    ///////////////////////////////////
    // listen auto fire -----------------
    protected void AutoFire()
    {
        if (mEnemyTankState != EnemyTankState.kMove)
        {
            return;
        }

        // A shot happens only after 1 second has built up and a random draw hits 1; the timer
        // resets only when a shot is fired.
        mAutoFireTimeIndex += Time.deltaTime;
        if (mAutoFireTimeIndex > 1.0f)
        {
            int r = GameDefine.GetRandNum(0, 40);
            if (r == 1)
            {
                mAutoFireTimeIndex = 0;
                Fire(BulletType.kBullet_Normal);
            }
        }
    }
}
