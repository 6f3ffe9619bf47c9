/*
 * Thrown grenade. CreateGrenade spawns the GameRes prefab, sets its velocity and spin, makes it
 * ignore its thrower and starts a 0.85s fuse. Any collision cancels the pending fuse: hitting an
 * "EnemyTank" explodes at once, and anything else restarts a 0.15s fuse. Bomb damages targets
 * within 2.2 units: an enemy grenade hurts the player tank, and a player grenade hurts and knocks
 * back each enemy tank. It then spawns an explosion effect and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 手雷
/// </summary>
public class Grenade : MonoBehaviour
{
    //手雷移动的速度
    private float mSpeedVar = 8f;

    //true是敌人的手雷，反之则是玩家
    private bool mIsEnemy = false;

    /// <summary>
    /// pFatherObject must carry a Collider2D, since InitGrenade reads it to turn off collisions
    /// with the thrower.
    /// </summary>
    public static void CreateGrenade( bool pIsEnemy, Vector3 pDirection, Vector3 pPosition, GameObject pFatherObject )
    {
        GameObject pObject = GameObject.Instantiate(GameRes.GetInstance().mGrenadeObject);
        pObject.transform.position = pPosition;
        pObject.GetComponent<Grenade>().InitGrenade(pIsEnemy, pDirection, pFatherObject);
    }

    private void InitGrenade( bool pIsEnemy, Vector3 pDirection, GameObject pFatherObject )
    {
        mIsEnemy = pIsEnemy;

        GetComponent<Rigidbody2D>().velocity = TCVector.GetSpeed(
            new Vector3(0, 0, 0), pDirection, mSpeedVar);

        //设置角速度
        GetComponent<Rigidbody2D>().angularVelocity = 1000;

        // Stops the grenade from hitting its own thrower, which it would otherwise touch when
        // spawned at or near it.
        Physics2D.IgnoreCollision(GetComponent<Collider2D>(), pFatherObject.GetComponent<Collider2D>());

        StartCoroutine(DelayBomb(0.85f));
    }

    private IEnumerator DelayBomb(float t)
    {
        yield return new WaitForSeconds(t);
        Bomb();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Cancels the running fuse so an earlier timer cannot call Bomb as well. Every bounce on a
        // non-tank restarts the fuse at 0.15s.
        StopAllCoroutines();

        if( collision.gameObject.tag == "EnemyTank" )
        {
            Bomb();
        }
        else {
            StartCoroutine(DelayBomb(0.15f));
        }
    }

    private void Bomb()
    {
        if( mIsEnemy == true )
        {
            if (IsHurtObject(GameLayer.GetInstance().mTank))
            {
                GameLayer.GetInstance().mTank.GetComponent<BaseTank>().HurtByBullet(5);
            }
        }
        else {
            // The loop runs over a copy, so it stays valid even if hurting a tank changes
            // GameLayer's mEnemyTankList.
            List< GameObject > pTempList = new List< GameObject >();
            foreach (GameObject pObject in GameLayer.GetInstance().mEnemyTankList)
            {
                pTempList.Add(pObject);
            }

            foreach (GameObject pObject2 in pTempList)
            {
                if (IsHurtObject(pObject2) == true)
                {
                    Vector3 pDirection;

                    // Farther than 1 unit, the tank is pushed along the main axis of its offset
                    // from the blast. Closer than that, it is pushed along the main axis of the
                    // grenade's own velocity.
                    if (Vector3.Distance(pObject2.transform.position, transform.position) > 1f)
                    {
                        pDirection = pObject2.transform.position - transform.position;

                        float x = pDirection.x;
                        float y = pDirection.y;

                        // A tie between |x| and |y| falls to the vertical branch. For example, an
                        // offset of (1.5, -2) has the larger |y| with y below 0, giving (0, -1).
                        if (Mathf.Abs(x) > Mathf.Abs(y))
                        {
                            if (x > 0)
                            {
                                pDirection = new Vector3(1f, 0, 0);
                            }
                            else
                            {
                                pDirection = new Vector3(-1f, 0, 0);
                            }
                        }
                        else
                        {
                            if (y > 0)
                            {
                                pDirection = new Vector3(0, 1f, 0);
                            }
                            else
                            {
                                pDirection = new Vector3(0, -1f, 0);
                            }
                        }
                    }
                    else
                    {
                        // Uses the velocity at the moment of the blast. A zero velocity ties at 0
                        // and 0 and ends up as (0, -1).
                        pDirection = GetComponent<Rigidbody2D>().velocity;
                        float x = pDirection.x;
                        float y = pDirection.y;

                        if (Mathf.Abs(x) > Mathf.Abs(y))
                        {
                            if (x > 0)
                            {
                                pDirection = new Vector3(1f, 0, 0);
                            }
                            else
                            {
                                pDirection = new Vector3(-1f, 0, 0);
                            }
                        }
                        else
                        {
                            if (y > 0)
                            {
                                pDirection = new Vector3(0, 1f, 0);
                            }
                            else
                            {
                                pDirection = new Vector3(0, -1f, 0);
                            }
                        }
                    }

                    // Every enemy in range takes 5 damage and is knocked back along the chosen
                    // axis with the bounce bullet type.
                    pObject2.GetComponent<BaseTank>().HurtByBullet(5);
                    pObject2.GetComponent<RotateTank>().EnemyTankHurtAndBack(pDirection, BulletType.kBullet_Bounce);
                }
            }

            pTempList.Clear();
        }

        // Reached on every path, so each explosion leaves effect type 2 behind and removes the
        // grenade.
        GameDefine.CreateBomb(2, this.transform.position);
        Destroy(this.gameObject);
    }

    private bool IsHurtObject( GameObject pObject )
    {
        // Strict less-than on full 3D distance, so z differences count and exactly 2.2 units is a
        // miss.
        if (Vector3.Distance(pObject.transform.position, transform.position) < 2.2f)
        {
            return true;
        }

        return false;
    }
}
