/*
 * Player tank built on BaseTank that adds a fire animation and sound, floating damage numbers,
 * contact damage from monsters and a sideways step out of obstacles. Two child sensors, LeftBody
 * and RightBody, report contact through TankCollisionBody, and DealWithObstruct uses them to nudge
 * the tank toward whichever side is clear.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tank : BaseTank
{
    private GameObject mLeftBody    = null;
    private GameObject mRightBody   = null;

    private Animator mAnimator = null;

    protected override void Awake()
    {
        // The fields are set and the children looked up before base.Awake, so they are already in
        // place when it runs.
        mIsEnemy = false;
        mMoveDirection = MoveDirection.kMoveUp;

        mLeftBody = transform.Find("LeftBody").gameObject;
        mRightBody = transform.Find("RightBody").gameObject;

        mAnimator = GetComponent<Animator>();

        base.Awake();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void Fire(BulletType pType)
    {
        base.Fire(pType);
        mAnimator.Play("TankFire");

        TCSound.PlaySound(SoundType.kFireBulletSound);
    }

    public override void HurtByBullet(int pHurt)
    {
        // While mIsSendToHole is set the tank shows no damage number and takes no damage.
        if (mIsSendToHole)
        {
            return;
        }

        GameUI.GetIntance().AddFlyPic(false, pHurt, transform.position);
        base.HurtByBullet(pHurt);
    }

    protected override void DealWithObstruct()
    {
        if (mIsFrozen)
        {
            return;
        }

        if (mIsTankInObstruct)
        {
            // The tank moves only when exactly one side touches, 0.1 units per call toward the
            // free side's sensor; with both or neither side touching it stays put.
            if (mLeftBody.GetComponent<TankCollisionBody>().mIsCollision && !mRightBody.GetComponent<TankCollisionBody>().mIsCollision)
            {
                Vector3 pVec = transform.position;
                pVec = TCVector.GetPointWhenAMoveToBByDistance(pVec, mRightBody.transform.position, 0.1f);
                transform.position = pVec;
            }

            if (!mLeftBody.GetComponent<TankCollisionBody>().mIsCollision && mRightBody.GetComponent<TankCollisionBody>().mIsCollision)
            {
                Vector3 pVec = transform.position;
                pVec = TCVector.GetPointWhenAMoveToBByDistance(pVec, mLeftBody.transform.position, 0.1f);
                transform.position = pVec;
            }       
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Monster")
        {
            // A monster that touches the tank is destroyed with a bomb effect and costs 3 damage
            // through the same path as a bullet hit, including the hole check.
            GameDefine.CreateBomb(2, transform.position);

            Destroy(collision.gameObject);

            HurtByBullet(3);
        }
    }



    private void OnCollisionEnter2D(Collision2D collision)
    {
       
    }


}
