/*
 * Fires spray particles one after another from child points named Spray1, Spray2 and so on, once
 * the SprayTrigger child's collider touches anything. After the trigger latches, Update fires one
 * particle every mTimeVar seconds at the next stored position and does no more work after the last
 * one.
 */
using UnityEngine;
using System.Collections.Generic;

public class SprayGroups : MonoBehaviour
{
    [SerializeField]
    private float mTimeVar = 0.3f;

    private bool mIsTrigged = false;
    private float mTimeIndex = 0.0f;
    private int mParticleIndex = 0;

    private readonly List<Vector3> mPosList = new List<Vector3>();

    private GameObject mTrigger = null;
    private Collider2D mCollider2D = null;

    private int mSprayNum = 1;
    private void Awake()
    {
        // Every child except SprayTrigger counts as a spray point, so the children must be exactly
        // SprayTrigger plus Spray1 to SprayN.
        mSprayNum = transform.childCount - 1;

        for (int i = 0; i < mSprayNum; i++)
        {
            string pName = "Spray" + (i + 1);
            Vector3 pVec = transform.Find(pName).transform.position;

            mPosList.Add(pVec);

            // Only the positions are kept, and the marker objects are hidden.
            transform.Find(pName).gameObject.SetActive(false);
        }

        mTrigger = transform.Find("SprayTrigger").gameObject;
        mCollider2D = mTrigger.GetComponent<Collider2D>();
    }

    private void FireParticle()
    {
        if(mParticleIndex >= mSprayNum)
        {
            return;
        }

        // The post-increment walks the points in name order; with three points and mTimeVar 0.3
        // they fire about 0.3, 0.6 and 0.9 seconds after the trigger.
        Vector3 pVec = mPosList[mParticleIndex++];
        TCParticle.CreateParticle(ParticleType.kSprayParticle, pVec);
    }

    private void Update()
    {
        if (mParticleIndex >= mSprayNum)
        {
           return;
        }

        ListenCollision();
        TimeIndex();
    }

    private void TimeIndex()
    {
        if(!mIsTrigged)
        {
            return;
        }

        mTimeIndex = mTimeIndex + Time.deltaTime;

        if(mTimeIndex >= mTimeVar)
        {
            mTimeIndex = 0;
            FireParticle();
        }
    }

    /// <summary>
    /// The jets start once the SprayTrigger's collider touches another collider.
    /// </summary>
    private void ListenCollision()
    {
        if(mIsTrigged)
        {
            return;
        }      

        // With no argument the check covers all layers, and once it is true it is never checked
        // again.
        mIsTrigged = mCollider2D.IsTouchingLayers();
    }
}
