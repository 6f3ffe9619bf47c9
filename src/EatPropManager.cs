/*
 * Spawns pickup props at fixed points taken from this object's children. Awake turns each child
 * into a stored position. Update tries to add a prop every 5 seconds, but only while GameUI
 * reports bullets over and fewer than 3 props are alive. CreatePropWhenDestoryEnemyTank adds one
 * on demand with its own type odds. Both routes go through CreateEatProp, which picks a random
 * point that is on camera and not already held by a live prop in mEatPropList.
 */
using UnityEngine;
using System.Collections.Generic;

public class EatPropManager : MonoBehaviour {

    //instance ------------------------------
    private static EatPropManager pIntance;

    /// <summary>
    /// Returns null before Awake has run; the last manager to wake replaces any earlier one.
    /// </summary>
    public static EatPropManager GetInstance()
    {
        return pIntance;
    }

    // Use this for initialization
    void Awake () {
        pIntance = this;

        // Destroy is deferred to the end of the frame, so childCount and the GetChild indices stay
        // stable while the loop removes the markers.
        for (int i = 0; i < transform.childCount; ++i)
        {
            GameObject pNode = transform.GetChild(i).transform.gameObject;
            mPointList.Add(pNode.transform.position);
            Destroy(pNode);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (GameDefine.kIsGamePause || GameDefine.kIsGameOver)
        {
            return;
        }

        if (!GameUI.GetIntance().IsBulletOver())
        {
            // The spawn timer restarts whenever bullets are available, so a prop appears only
            // after 5 uninterrupted seconds of running out.
            mTimeIndex = 0;
            return;
        }

        if (mEatPropList.Count >= 3)
        {
            return;
        }

        mTimeIndex += Time.deltaTime;
        if (mTimeIndex >= 5)
        {
            mTimeIndex = 0;

            // A draw of 1 gives type 2; any other draw gives type 0.
            int rand = GameDefine.GetRandNum(0, 2);
            int eatPropType = 0;
            if(rand == 1)
            {
                eatPropType = 2;
            }
            CreateEatProp(eatPropType);
        }
    }

    public void CreatePropWhenDestoryEnemyTank()
    {
        int eatPropType = 0;
        int randNum = GameDefine.GetRandNum(0, 10);
        // Draws of 0 or 1 give type 3, 2 to 4 give type 0, and higher draws give type 2; a player
        // with 4 or fewer lives left always gets type 3 instead.
        if (randNum <= 1)
        {
            eatPropType = 3;
        }
        else
            if (randNum <= 4)
            {
                eatPropType = 0;
            }
            else
            {
                eatPropType = 2;
            }

        int nPlayerLeftTank = GameLayer.GetInstance().mTank.GetComponent<BaseTank>().mLifeLeft;
        if (nPlayerLeftTank <= 4)
        {
            eatPropType = 3;
        }

        CreateEatProp(eatPropType);
    }

    private void CreateEatProp(int pPropType)
    {
        List<int> canUsePointList = new List<int>();
        for (int i = 0; i < mPointList.Count; ++i)
        {
            if (IsNumAble(i) && MyCamera.GetIntance().IsInCamera(mPointList[i]))
            {
                canUsePointList.Add(i);
            }
        }

        int nCanUseNum = canUsePointList.Count;
        // When every point is occupied or off camera, no prop is created and the request is
        // dropped.
        if (nCanUseNum > 0)
        {
            while (true)
            {
                int nRand = GameDefine.GetRandNum(0, nCanUseNum);
                int nPointNum = canUsePointList[nRand];
                CreateEatPropInPoint(nPointNum, pPropType);
                break;
            }
        }
    }

    private void CreateEatPropInPoint(int pNum,int pPropType)
    {
        Vector3 pVec = mPointList[pNum];
        mEatPropList.Add(EatProp.CreateEatProp((EatPropType)(pPropType), pVec, pNum));
    }

    // judge num is available --------------
    private bool IsNumAble(int n)
    {
        // A point index is free when no current prop in mEatPropList stores it as mPointNum.
        for (int i = 0; i < mEatPropList.Count; ++i)
        {
            if (n == mEatPropList[i].GetComponent<EatProp>().mPointNum)
            {
                return false;
            }
        }

        return true;
    }

    // Points -------------------------------
    private List<Vector3> mPointList = new List<Vector3>();

    // time index ---------------------------
    private float mTimeIndex;

    // cur eat prop -------------------------
    [HideInInspector]
    public List<GameObject> mEatPropList = new List<GameObject>();
}
