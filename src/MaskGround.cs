/*
 * A ground piece that keeps retracting into and growing out of one edge chosen by mAnchorType.
 * Update scales the Anchor along x or y between 0 and 1 at mScaleSpeed per second. SetAbleScale
 * pauses it for mShowTime when full and for mUnShowTime when empty. Mask and Point are children of
 * Anchor and, like its collider, follow its scale. UpdateGround moves Ground so its far edge stays
 * on Point.
 */
using UnityEngine;
using System.Collections;

public class MaskGround : MonoBehaviour {
    [SerializeField]
    private AnchorType mAnchorType = 0;
    Vector2 mAnchorVec = new Vector2(0,0.5f);
    private GameObject mGround;
    private GameObject mAnchor;
    private GameObject mMask;
    private GameObject mPoint;
    private bool mIsScaleAdd = false;
    private float mCurrentScale = 1;
    private float mScaleSpeed = 0.5f;
    private float mSpriteWidth = 0;
    private float mSpriteHeight = 0;
    private  bool mIsStay = false;
    [SerializeField]
    private float mShowTime = 1;
    [SerializeField]
    private float mUnShowTime = 1;

    void Start()
    {
        mGround = transform.Find("Ground").gameObject;
        mAnchor = transform.Find("Anchor").gameObject;
        mMask = transform.Find("Anchor/Mask").gameObject;
        mPoint = transform.Find("Anchor/Point").gameObject;

        var pCollider = mAnchor.GetComponent<BoxCollider2D>();
        var pSprite = mGround.GetComponent<SpriteRenderer>().sprite;
        // Sizes are taken from the Anchor's collider, not from the ground sprite.
        mSpriteWidth = pCollider.size.x;
        mSpriteHeight = pCollider.size.y;
        mMask.GetComponent<SpriteMask>().sprite = pSprite;
    

        // The anchor is the edge the piece grows from: (0, 0.5) for left by default, (1, 0.5) for
        // right, (0.5, 1) for top and (0.5, 0) for bottom.
        if (mAnchorType == AnchorType.kAnchorRight)
        {
            mAnchorVec =  new Vector2(1,0.5f);
        }
        else if (mAnchorType == AnchorType.kAnchorTop)
        {
            mAnchorVec = new Vector2(0.5f,1);
        }
        else if (mAnchorType == AnchorType.kAnchorBottom)
        {
            mAnchorVec = new Vector2(0.5f,0);
        }
        GameDefine.SetAnchorPositionForChild(mAnchorVec, mGround.transform.position,mAnchor,mMask,true);

        // Point marks the edge opposite the anchor, one width or height away. Bottom falls to the
        // last branch, so its Point goes up.
        if (mAnchorType == AnchorType.kAnchorLeft)
        {
            mPoint.transform.position = new Vector3(mAnchor.transform.position.x + mSpriteWidth,mAnchor.transform.position.y,0);
        }
        else if (mAnchorType == AnchorType.kAnchorRight)
        {
            mPoint.transform.position = new Vector3(mAnchor.transform.position.x - mSpriteWidth,mAnchor.transform.position.y,0);

        }
        else if (mAnchorType == AnchorType.kAnchorTop)
        {
            mPoint.transform.position = new Vector3(mAnchor.transform.position.x , mAnchor.transform.position.y - mSpriteHeight,0);
        }
        else{
            mPoint.transform.position = new Vector3(mAnchor.transform.position.x ,mAnchor.transform.position.y + mSpriteHeight,0);
        }

        // Offsets the collider to the mask's position relative to the anchor so the two overlap.
        float pX = mMask.transform.position.x - mAnchor.transform.position.x;
        float pY = mMask.transform.position.y - mAnchor.transform.position.y;
        pCollider.offset = new Vector2(pX,pY);
        SetScale();
    }

    void SetScale(){
        if (mAnchorType == AnchorType.kAnchorLeft || mAnchorType == AnchorType.kAnchorRight)
        {
            mAnchor.transform.localScale = new Vector3(mCurrentScale,1,1);
        }
        else{
            mAnchor.transform.localScale = new Vector3(1,mCurrentScale,1);
        }
    }
	
	// Update is called once per frame
	void Update () {
         if (mIsStay) {
            return;
        }
	    if (mIsScaleAdd)    {
            // At 0.5 per second, a full grow or retract takes 2 seconds. The frame that hits a
            // limit still applies the clamped scale before the pause.
            mCurrentScale += mScaleSpeed * Time.deltaTime;
            if (mCurrentScale >= 1)
            {
                mCurrentScale = 1;
                mIsScaleAdd = false;
                StartCoroutine(SetAbleScale(mShowTime));                
            }
        }
        else{

            mCurrentScale -= mScaleSpeed * Time.deltaTime;
            if (mCurrentScale <= 0)
            {
                mCurrentScale = 0;
                mIsScaleAdd = true;
                StartCoroutine(SetAbleScale(mUnShowTime));         
            }
        }
        SetScale();
        UpdateGround();
	}

    IEnumerator SetAbleScale(float pTime){
        mIsStay = true;
        yield return new WaitForSeconds(pTime);
        mIsStay = false;
    }

    void UpdateGround(){
        Vector3 pVec = mPoint.transform.position;
        // Ground's centre sits half a size back from Point. With kAnchorLeft, width 4 and Point at
        // x = 5, the centre goes to 3 and the right edge to 5.
        if (mAnchorType == AnchorType.kAnchorLeft){
            pVec.x = pVec.x - mSpriteWidth * 0.5f ;
        }
        else if(mAnchorType == AnchorType.kAnchorRight){
            pVec.x = pVec.x + mSpriteWidth * 0.5f ;
        }
        else if (mAnchorType == AnchorType.kAnchorTop)
        {
            pVec.y = pVec.y + mSpriteHeight * 0.5f ;
        }
        else{
            pVec.y = pVec.y - mSpriteHeight * 0.5f ;
        }
        mGround.transform.position = pVec;
    }
}
