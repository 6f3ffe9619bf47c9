/*
 * Shared tank behaviour for player and enemy subclasses: Awake fills life, makes the LifeBar,
 * registers an enemy with GameLayer and turns the tank to face mMoveDirection. Each Update either
 * stops the body (pause, game over, death) or sets velocity from mIsMove and mMoveDirection, then
 * runs the obstruct watch, which calls the subclass's DealWithObstruct once the tank has been
 * driving without advancing. Move is how callers steer, Fire spawns a Bullet ahead of the tank,
 * and HurtByBullet drains life and, at zero, runs the whole death sequence and destroys the
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What every tank shares: driving in four directions, the obstruct watch, firing, life and its
/// LifeBar, and dying.
/// </summary>
public abstract class BaseTank : MonoBehaviour
{
    /// <summary>
    /// Read in Awake to pick the LifeBar style and the enemy list, so a subclass must set it before
    /// base.Awake runs.
    /// </summary>
    protected bool mIsEnemy;
    protected bool mIsDead;
    protected bool mIsFrozen = false;
    protected bool mIsTankInObstruct;
    protected Rigidbody2D mBody;

    public MoveDirection mMoveDirection;
    public int mLifeLeft;
    public float mSpeedVar = 3;
    public bool mIsMove;
    public bool mIsSendToHole;
    public List<GameObject> mFollowMissileList = new List<GameObject>();

    /// <summary>
    /// Both the starting life and the cap for AddLife; the life bar fill is mLifeLeft divided by
    /// this.
    /// </summary>
    private int mFullLife = 20;
    private GameObject mLifeBar;

    // obstruct watch ------------------------
    private float mObstructTimeIndex;
    /// <summary>
    /// Seconds of no progress before the tank counts as obstructed; at 60 frames a second that is
    /// about 12 frames.
    /// </summary>
    private float mObstructTimeVar = 0.2f;
    private Vector3 mLastPosition;

    protected virtual void Awake()
    {
        mBody = GetComponent<Rigidbody2D>();
        mLifeLeft = mFullLife;
        mLifeBar = LifeBar.CreateLifeBar(gameObject, mIsEnemy);

        if (mIsEnemy)
        {
            GameLayer.GetInstance().mEnemyTankList.Add(gameObject);
        }

        transform.localEulerAngles = new Vector3(0, 0, GetAngleByDirection(mMoveDirection));
        ResetObstructTime();
    }

    protected virtual void Update()
    {
        if (GameDefine.kIsGamePause || GameDefine.kIsGameOver || mIsDead)
        {
            // Velocity is zeroed on each such frame and the obstruct watch is skipped, so its
            // timer does not run while paused.
            mBody.velocity = new Vector2(0, 0);
            return;
        }

        UpdateSpeed();
        ListenObstruct();
    }

    // pIsResetObstruct restarts the obstruct watch
    public void Move(MoveDirection pMoveDirection, bool pIsResetObstruct)
    {
        mMoveDirection = pMoveDirection;
        // The sprite turns at once; the velocity follows on the next UpdateSpeed.
        transform.localEulerAngles = new Vector3(0, 0, GetAngleByDirection(pMoveDirection));
        mIsMove = true;

        if (pIsResetObstruct)
        {
            ResetObstructTime();
        }
    }

    protected float GetAngleByDirection(MoveDirection pMoveDirection)
    {
        // Angles assume the sprite faces +x at 0 degrees: right 0, up 90, left 180, down 270; any
        // other value falls through to right.
        if (pMoveDirection == MoveDirection.kMoveUp)
        {
            return 90;
        }
        if (pMoveDirection == MoveDirection.kMoveLeft)
        {
            return 180;
        }
        if (pMoveDirection == MoveDirection.kMoveDown)
        {
            return 270;
        }
        return 0;
    }

    protected Vector3 GetDirectionVector(MoveDirection pMoveDirection)
    {
        if (pMoveDirection == MoveDirection.kMoveUp)
        {
            return new Vector3(0, 1, 0);
        }
        if (pMoveDirection == MoveDirection.kMoveLeft)
        {
            return new Vector3(-1, 0, 0);
        }
        if (pMoveDirection == MoveDirection.kMoveDown)
        {
            return new Vector3(0, -1, 0);
        }
        return new Vector3(1, 0, 0);
    }

    protected virtual void UpdateSpeed()
    {
        if (mIsMove)
        {
            mBody.velocity = GetDirectionVector(mMoveDirection) * mSpeedVar;
        }
        else
        {
            mBody.velocity = new Vector2(0, 0);
        }
    }

    // driving without advancing for mObstructTimeVar seconds means obstructed
    private void ListenObstruct()
    {
        Vector3 pDir = GetDirectionVector(mMoveDirection);
        Vector3 pPos = transform.position;
        // Dot product of this frame's displacement with the unit direction, so only forward
        // progress counts: facing right and moving from x 1.00 to 1.05 gives 0.05 and resets the
        // watch, while sliding sideways or being pushed back gives 0 or less.
        float pAdvance = (pPos.x - mLastPosition.x) * pDir.x + (pPos.y - mLastPosition.y) * pDir.y;

        if (!mIsMove || pAdvance > 0.005f)
        {
            ResetObstructTime();
            return;
        }

        mObstructTimeIndex += Time.deltaTime;
        // The flag stays set, so DealWithObstruct runs on every frame from here until the tank
        // advances, stops, or Move resets the watch.
        if (mObstructTimeIndex >= mObstructTimeVar)
        {
            mIsTankInObstruct = true;
        }

        if (mIsTankInObstruct)
        {
            DealWithObstruct();
        }
        // Baseline for the next frame's displacement; on the early return above, ResetObstructTime
        // sets it instead.
        mLastPosition = transform.position;
    }

    protected void ResetObstructTime()
    {
        mObstructTimeIndex = 0;
        mIsTankInObstruct = false;
        mLastPosition = transform.position;
    }

    protected abstract void DealWithObstruct();

    public virtual void Fire(BulletType pType)
    {
        Vector3 pDirection = GetDirectionVector(mMoveDirection);
        // The bullet starts 0.6 units ahead in the facing direction, and CreateBullet makes it
        // ignore this tank's collider.
        Vector3 pVec = transform.position + pDirection * 0.6f;
        Bullet.CreateBullet(pType, mIsEnemy, pDirection, pVec, gameObject);
    }

    public virtual void HurtByBullet(int pHurt)
    {
        // Destroy takes effect only at the end of the frame, so without this a second hit in the
        // same frame would run the death sequence twice.
        if (mIsDead)
        {
            return;
        }

        mLifeLeft -= pHurt;
        if (mLifeLeft < 0)
        {
            mLifeLeft = 0;
        }
        // With 20 full life, a hit of 5 leaves 15 and a fill of 0.75; a hit of 25 clamps to 0 and
        // a fill of 0.
        mLifeBar.GetComponent<LifeBar>().SetFillAmount(mLifeLeft * 1.0f / mFullLife);

        if (mLifeLeft > 0)
        {
            return;
        }

        mIsDead = true;
        mBody.velocity = new Vector2(0, 0);
        GameDefine.CreateBomb(1, transform.position);
        GameLayer.GetInstance().CreateRip(transform.position);
        Destroy(mLifeBar);

        // missiles already gone by themselves are skipped
        List<GameObject> pMissileList = new List<GameObject>(mFollowMissileList);
        // Iterates a copy because RemoveMissile removes each entry from mFollowMissileList, which
        // a foreach over that list itself would not allow.
        foreach (GameObject pMissile in pMissileList)
        {
            if (pMissile)
            {
                RemoveMissile(pMissile);
            }
        }

        if (mIsEnemy)
        {
            GameLayer.GetInstance().mEnemyTankList.Remove(gameObject);
            GameUI.GetIntance().KillOneEnemyTank();
        }
        else
        {
            GameLayer.GetInstance().LoadGameOver(false);
        }

        Destroy(gameObject);
    }

    // a life pickup ---------------------------
    public void AddLife(int pNum)
    {
        mLifeLeft += pNum;
        if (mLifeLeft > mFullLife)
        {
            // Capped at full life: 18 plus a pickup of 5 gives 20, not 23.
            mLifeLeft = mFullLife;
        }
        mLifeBar.GetComponent<LifeBar>().SetFillAmount(mLifeLeft * 1.0f / mFullLife);
    }

    // only a missile still on the list explodes, so it does not explode twice
    public void RemoveMissile(GameObject pMissile)
    {
        if (mFollowMissileList.Remove(pMissile))
        {
            pMissile.GetComponent<MissileBase>().RemoveMissile();
        }
    }

    protected virtual void SetTankIsSendToHole(bool pVar)
    {
        mIsSendToHole = pVar;
    }
}
