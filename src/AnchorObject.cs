using UnityEngine;

/// <summary>
/// A piece of a GearGroup: collapsed onto its anchor edge until woken, then grows to full size
/// with that edge kept in place.
/// </summary>
public class AnchorObject : MonoBehaviour
{
    [SerializeField]
    private AnchorType mAnchorType = AnchorType.kAnchorLeft;
    [SerializeField]
    private float mScaleSpeed = 2f;

    private Vector3 mFullScale;
    // the anchor edge's middle and the full size, in the parent's space
    private Vector3 mAnchorPoint;
    private float mWidth;
    private float mHeight;
    private float mCurrentScale = 0;
    private bool mIsAwake = false;

    void Awake()
    {
        mFullScale = transform.localScale;
        Vector3 pSize = GetComponent<SpriteRenderer>().sprite.bounds.size;
        mWidth = pSize.x * mFullScale.x;
        mHeight = pSize.y * mFullScale.y;

        mAnchorPoint = transform.localPosition;
        if (mAnchorType == AnchorType.kAnchorLeft)
        {
            mAnchorPoint.x -= mWidth * 0.5f;
        }
        else if (mAnchorType == AnchorType.kAnchorRight)
        {
            mAnchorPoint.x += mWidth * 0.5f;
        }
        else if (mAnchorType == AnchorType.kAnchorTop)
        {
            mAnchorPoint.y += mHeight * 0.5f;
        }
        else
        {
            mAnchorPoint.y -= mHeight * 0.5f;
        }

        mCurrentScale = 0;
        SetScale();
    }

    public void SetAwake(bool pVar)
    {
        mIsAwake = pVar;
    }

    void Update()
    {
        if (!mIsAwake || mCurrentScale >= 1)
        {
            return;
        }

        mCurrentScale += mScaleSpeed * Time.deltaTime;
        if (mCurrentScale > 1)
        {
            mCurrentScale = 1;
        }
        SetScale();
    }

    // scales on the anchor axis and keeps the anchor edge where it is
    private void SetScale()
    {
        Vector3 pScale = mFullScale;
        Vector3 pPos = mAnchorPoint;
        if (mAnchorType == AnchorType.kAnchorLeft || mAnchorType == AnchorType.kAnchorRight)
        {
            pScale.x = mFullScale.x * mCurrentScale;
            float pHalf = mWidth * mCurrentScale * 0.5f;
            pPos.x += mAnchorType == AnchorType.kAnchorLeft ? pHalf : -pHalf;
        }
        else
        {
            pScale.y = mFullScale.y * mCurrentScale;
            float pHalf = mHeight * mCurrentScale * 0.5f;
            pPos.y += mAnchorType == AnchorType.kAnchorBottom ? pHalf : -pHalf;
        }
        transform.localScale = pScale;
        transform.localPosition = pPos;
    }
}
