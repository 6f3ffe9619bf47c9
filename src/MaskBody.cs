/*
 * Animates a level that swings between about 0.1 and 0.95 at one unit per second. mScaleBody fills
 * that share of the object's height from the bottom, and mSpriteMask covers the rest.
 */
using UnityEngine;

public class MaskBody : MonoBehaviour {
    public GameObject mScaleBody;
    public GameObject mSpriteMask;
    float mHeight;
    float mShowVar;
    bool mIsAdd = true;
	void Start () {
        mHeight = GetComponent<SpriteRenderer>().bounds.size.y;
        mScaleBody.GetComponent<SpriteRenderer>().enabled = false;
        // Integer Random.Range excludes 9, so the start level is 0.1 to 0.9.
        int n = UnityEngine.Random.Range(0,9) + 1;
        mShowVar = n * 0.1f;
	}
	
	// Update is called once per frame
	void Update () {
	    if (mIsAdd) {
            mShowVar += Time.deltaTime;
            if (mShowVar >= 0.95) {
                mIsAdd = false;
            }
        }
        else {
            mShowVar -= Time.deltaTime;
            if (mShowVar <= 0.1) {
                mIsAdd = true;
            }
        }
        SetShow(mShowVar);
	}

    void SetShow(float pVar) {
        if (pVar > 1) {
            return;
        }
        float pMaskHeight = (1 - pVar) *  mHeight;
        mSpriteMask.transform.localScale = new Vector3(1,1 - pVar,1);
        // With height 2 and level 0.25, the mask is 1.5 tall centred at 0.25 and the body is 0.5
        // tall centred at -0.75, so they meet at -0.5.
        float pY1 = 0.5f * mHeight - 0.5f * pMaskHeight;
        mSpriteMask.transform.localPosition = new Vector3(0,pY1,0);
        float pBodyHeight = pVar * mHeight;
        mScaleBody.transform.localScale = new Vector3(1,pVar,1);
        float pY2 = -0.5f * mHeight + 0.5f * pBodyHeight;
        mScaleBody.transform.localPosition = new Vector3(0,pY2,0);
    }
}
