/*
 * Turns numbered child markers into a chain of Laser segments and runs them in a loop. Segments
 * grow one after another, stay for mShowTime, then retract and are destroyed last-first. After
 * mUnshowTime the chain grows again. Update advances whenever the current segment reports
 * mIsScaleOver; while mIsStay is set, the SetUnStay coroutine holds the pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LaserPoint {
    [HideInInspector]
    public Vector3 mPoint1;
    [HideInInspector]
    public Vector3 mPoint2;
}    

public class LaserGroup : MonoBehaviour {
    private  List<LaserPoint> mPointList = new List<LaserPoint>();
    private  List<GameObject> mLaserList = new List<GameObject>();
    private GameObject mCurrentScaleLaser;
    private int mCurretScaleNum = 0;
    private bool mIsScaleAdd = true;
    private  bool mIsStay = false;
    [SerializeField]
    private float mShowTime = 1;
    [SerializeField]
    private float mUnshowTime = 1;
    [SerializeField]
    private bool mIsConnected = true;
	// Use this for initialization
	void Start () {
        int n = this.transform.childCount;
        // Separate pairs need an even marker count, so an odd count forces connected mode.
        if (!mIsConnected) {
            if (n % 2 != 0) {
                mIsConnected = true;
            }
        }
        // Markers must be named 1 to n. With n = 4, connected mode gives pairs 1-2, 2-3 and 3-4,
        // while separate mode gives 1-2 and 3-4. Positions are copied before the markers are
        // destroyed.
        int i = 1;
        while (i <= n - 1) {
            GameObject pPoint1 = transform.Find(i.ToString()).gameObject;
            GameObject pPoint2 = transform.Find((i + 1).ToString()).gameObject;
            LaserPoint pLaserPoint = new LaserPoint();
            pLaserPoint.mPoint1 = pPoint1.transform.position;
            pLaserPoint.mPoint2 = pPoint2.transform.position;
            mPointList.Add(pLaserPoint);
            if (mIsConnected) {
                i++;
                Destroy(pPoint1);
            }
            else {
                i += 2;
                Destroy(pPoint1);
                Destroy(pPoint2);
            }
        }
        if (mIsConnected) {
            GameObject pPoint = transform.Find(n.ToString()).gameObject;
            Destroy(pPoint);
        }
        CreateLaser(mCurretScaleNum);
	}

    bool CreateLaser(int pNum) {
        // Past the last pair, the current reference is cleared. Update then sets mIsStay at once,
        // and SetUnStay assigns a new segment before clearing it.
        if (pNum > mPointList.Count - 1) {
            mCurrentScaleLaser = null;
            return false;
        }

        GameObject pLaser = Instantiate(GameRes.GetInstance().mLaser);
        Vector3 pPoint1 = mPointList[pNum].mPoint1;
        Vector3 pPoint2 = mPointList[pNum].mPoint2;
        pLaser.GetComponent<Laser>().InitLaser(pPoint1,pPoint2);
        mCurrentScaleLaser = pLaser;
        mLaserList.Add(pLaser);
        return true;
    }
	// Update is called once per frame
	void Update () {
        if (mIsStay) {
            return;
        }

        if (mCurrentScaleLaser.GetComponent<Laser>().mIsScaleOver) {
            if (mIsScaleAdd) {
                mCurretScaleNum ++;
                if (!CreateLaser(mCurretScaleNum)) {
                    mIsStay = true;
                    StartCoroutine(SetUnStay(true,mShowTime));
                }
            }
            else {
                // The finished segment has already shrunk to zero, so it is dropped before the
                // next one is picked.
                mLaserList.Remove(mCurrentScaleLaser); 
                Destroy(mCurrentScaleLaser);
                if (!ScalePlus()) {
                    mIsStay = true;
                    StartCoroutine(SetUnStay(false,mUnshowTime));
                }
            }
        }
	}

    bool ScalePlus() {
        int n = mLaserList.Count;
        if (n <= 0) {
            return false;
        }
        // The last entry is the newest segment, so segments retract in the reverse of their growth
        // order.
        mCurrentScaleLaser = mLaserList[n - 1];
        mCurrentScaleLaser.GetComponent<Laser>().SetScalePlus();
        return true; 
    }

    IEnumerator SetUnStay(bool pIsAddOver,float t) {
        yield return new WaitForSeconds(t);
        if (pIsAddOver) {
            mIsScaleAdd = false;
            ScalePlus();
        }
        else {
            mIsScaleAdd = true;
            mCurretScaleNum = 0;
            CreateLaser(mCurretScaleNum);
        }        
        mIsStay = false;
    }
}
