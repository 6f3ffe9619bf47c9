/*
 * A fired shot: CreateBullet picks the prefab and speed from the ammo type, sets the velocity and
 * keeps the shot from hitting its shooter. Update removes it once it is off screen.
 * OnCollisionEnter2D decides by tag whether it hurts a tank of the other side, bounces once off a
 * wall, explodes on a wall, or simply vanishes.
 */
using UnityEngine;

/// <summary>
/// A shot of ammo A (normal), B (bounces off one wall) or C (fast); hurts the other side's tanks,
/// explodes on walls and goes off screen.
/// </summary>
public class Bullet : MonoBehaviour
{
    // damage of ammo A, B, C
    public static int mBulletHurtA = 5, mBulletHurtB = 5, mBulletHurtC = 10;

    public bool mIsEnemy;

    private BulletType mBulletType = BulletType.kBullet_Normal;
    /// <summary>
    /// Holds the full velocity, not a unit vector: Bounce flips and reapplies it, and RotateTank
    /// receives it as the knock-back direction.
    /// </summary>
    private Vector3 mDirection;
    private bool mIsBounced = false;
    private bool mIsRemoved = false;

    public static GameObject CreateBullet(BulletType pType, bool pIsEnemy, Vector3 pDirection, Vector3 pVec, GameObject pFather)
    {
        GameObject pPrefab = GameRes.GetInstance().mBullet01;
        // Speeds are normal 10, bounce 8 with its own prefab, and fast 16 on the normal prefab.
        float pSpeed = 10;
        if (pType == BulletType.kBullet_Bounce)
        {
            pPrefab = GameRes.GetInstance().mBounceBulletObject;
            pSpeed = 8;
        }
        else if (pType == BulletType.kBullet_Fast)
        {
            pSpeed = 16;
        }

        GameObject pObject = Instantiate(pPrefab);
        pObject.transform.position = pVec;
        pObject.tag = "Bullet";

        Bullet pBullet = pObject.GetComponent<Bullet>();
        pBullet.mIsEnemy = pIsEnemy;
        pBullet.mBulletType = pType;
        pBullet.mDirection = TCVector.GetSpeed(new Vector3(0, 0, 0), pDirection, pSpeed);
        pObject.GetComponent<Rigidbody2D>().velocity = pBullet.mDirection;

        // RotateGun's father may have no collider
        Collider2D pFatherCollider = pFather.GetComponent<Collider2D>();
        if (pFatherCollider)
        {
            // The shot spawns close to its shooter, so without this it could collide with the tank
            // that fired it.
            Physics2D.IgnoreCollision(pObject.GetComponent<Collider2D>(), pFatherCollider);
        }
        return pObject;
    }

    private int GetHurt()
    {
        if (mBulletType == BulletType.kBullet_Bounce)
        {
            return mBulletHurtB;
        }
        if (mBulletType == BulletType.kBullet_Fast)
        {
            return mBulletHurtC;
        }
        return mBulletHurtA;
    }

    void Update()
    {
        // Camera-relative position, as the screen test works on offsets from the camera.
        Vector3 pVec = transform.position - Camera.main.transform.position;
        pVec.z = 0;
        Vector3 pSize = GetComponent<Collider2D>().bounds.size;
        if (GameDefine.IsOutOfScreen(pVec, pSize.x, pSize.y))
        {
            RemoveBullet();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Destroy is deferred to the end of the frame, so further contacts within that frame are
        // dropped here.
        if (mIsRemoved)
        {
            return;
        }

        string pTag = collision.gameObject.tag;

        if (!mIsEnemy && pTag == "EnemyTank")
        {
            BaseTank pTank = collision.gameObject.GetComponent<BaseTank>();
            pTank.HurtByBullet(GetHurt());
            RotateTank pRotateTank = collision.gameObject.GetComponent<RotateTank>();
            // Damage is applied first, so only a tank that survived the hit is knocked back; a
            // dead one has already run its death sequence.
            if (pTank.mLifeLeft > 0 && pRotateTank)
            {
                pRotateTank.EnemyTankHurtAndBack(mDirection, mBulletType);
            }
            RemoveBullet();
            return;
        }

        if (mIsEnemy && pTag == "MyTank")
        {
            collision.gameObject.GetComponent<BaseTank>().HurtByBullet(GetHurt());
            RemoveBullet();
            return;
        }

        if (pTag == "Ground" || pTag == "Brick" || pTag == "NewBrick" || pTag == "Gate")
        {
            // Only the first wall contact of a bounce shot bounces; its second one explodes like
            // any other shot.
            if (mBulletType == BulletType.kBullet_Bounce && !mIsBounced)
            {
                mIsBounced = true;
                Bounce(collision.collider.bounds);
                return;
            }
            GameDefine.CreateBomb(3, transform.position);
        }

        // Also reached for a tank of the bullet's own side and for any other tag: the bullet just
        // disappears, with no bomb.
        RemoveBullet();
    }

    // flips the velocity on each axis where the bullet lies outside the wall
    private void Bounce(Bounds pBounds)
    {
        Vector3 pPos = transform.position;
        bool pIsOutX = Mathf.Abs(pPos.x - pBounds.center.x) > pBounds.size.x * 0.5f;
        bool pIsOutY = Mathf.Abs(pPos.y - pBounds.center.y) > pBounds.size.y * 0.5f;
        // For a wall centred at (0,0) and sized 2 by 2, a bullet at (1.2, 0.3) is outside on x
        // only, so only x flips; outside on both (a corner) or on neither, both axes flip.
        if (pIsOutX || !pIsOutY)
        {
            mDirection.x = -mDirection.x;
        }
        if (pIsOutY || !pIsOutX)
        {
            mDirection.y = -mDirection.y;
        }
        GetComponent<Rigidbody2D>().velocity = mDirection;
    }

    private void RemoveBullet()
    {
        // The flag is set before Destroy so OnCollisionEnter2D ignores contacts for the rest of
        // this frame.
        mIsRemoved = true;
        Destroy(gameObject);
    }
}
