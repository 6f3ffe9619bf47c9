/*
 * Spawns enemy tanks for the current level. Awake uses GameDefine.kCurrentGameLevel to set how
 * many tanks may be spawned here and how many may exist at once. Start counts the pre-placed tanks
 * under Tank_Path as already alive, reports the total to GameUI and caches the TankBornPoint
 * positions. Update then checks every half second and, while both limits allow, spawns one tank at
 * a random on-camera point, or at the point nearest the player when none is visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {

    // instance -------------------------------
    private static EnemyManager pIntance = null;

    /// <summary>
    /// Returns null until Start has run, because the instance is assigned there rather than in
    /// Awake.
    /// </summary>
    public static EnemyManager GetIntance()
    {
        return pIntance;
    }

    // tank maxnums and current nums ----------
    private int mNormalTankNum;
    private int mMaxExsitTankNum;
    private int mHaveBornTankNum;
    [HideInInspector]
    public int mCurretnExsitTankNum;


    private float mTimeIndex;
    private List<Vector3> mBornPointList = new List<Vector3>();


    private void Awake()
    {
        InitNum(GameDefine.kCurrentGameLevel);
    }

    // Use this for initialization
    void Start () {

        pIntance = this;

        // Path tanks count toward the simultaneous cap from the start but not toward
        // mHaveBornTankNum, so they never use up the spawn quota.
        mCurretnExsitTankNum = transform.Find("Tank_Path").gameObject.transform.childCount;
        GameUI.GetIntance().SetEnemyTankNum(mCurretnExsitTankNum + mNormalTankNum);

        GameObject pObject = transform.Find("TankBornPoint").gameObject;
        int nChildNum = pObject.transform.childCount;

        for (int i = 0; i < nChildNum; ++i)
        {
            GameObject pNode = pObject.transform.GetChild(i).gameObject;
            Vector3 posVec = pNode.transform.position;
            mBornPointList.Add(posVec);
            Destroy(pNode);
        }
    }


    private void CreateTankByPoint(Vector3 pVec)
    {
        Instantiate(GameRes.GetInstance().mEnemyTank, pVec, Quaternion.identity);
        mCurretnExsitTankNum++;
        mHaveBornTankNum++;
    }

    // can born new tank ----------------------
    private bool IsAbleBornNewTank()
    {
        // Both limits must hold: mHaveBornTankNum below the level's total and mCurretnExsitTankNum
        // below the cap; this class only ever raises the latter public counter.
        if (mHaveBornTankNum >= mNormalTankNum)
        {
            return false;
        }

        if (mCurretnExsitTankNum >= mMaxExsitTankNum)
        {
            return false;
        }

        return true;
    }


    ///////////////////////////////////////////
    // init tank maxnum 
    private void InitNum(int pLevel)
    {
        // Worked values: level 3 gives (3-1)*2+3 = 7 tanks with 2 at once, level 6 gives 1*3+11 =
        // 14 with 3, level 12 gives 2*4+26 = 34 with 4, and level 21 gives 70 with 6. Each band
        // starts one step above where the previous band ends, so level 5 gives 11 and level 6
        // gives 14.
        if (pLevel <= 1)
        {
            mNormalTankNum = 3;
            mMaxExsitTankNum = 2;
        }
        else
            if (pLevel <= 5)
            {
                mNormalTankNum = (pLevel - 1) * 2 + 3;
                mMaxExsitTankNum = 2;
            }
            else
                if (pLevel <= 10)
                {
                    mNormalTankNum = (pLevel - 5) * 3 + 11;
                    mMaxExsitTankNum = 3;
                }
                else
                    if (pLevel <= 15)
                    {
                        mNormalTankNum = (pLevel - 10) * 4 + 26;
                        mMaxExsitTankNum = 4;
                    }
                    else
                        if (pLevel <= 20)
                        {
                            mNormalTankNum = (pLevel - 15) * 4 + 46;
                            mMaxExsitTankNum = 5;
                        }
                        else
                        {
                            mNormalTankNum = (pLevel - 20) * 4 + 66;
                            mMaxExsitTankNum = 6;
                        }

        // Logs the level, the total spawn count and the simultaneous cap.
        Debug.Log("关卡: " + pLevel + "    敌人坦克总数: " + mNormalTankNum + "     最大同时存在坦克数目: " + mMaxExsitTankNum);
    }


    // Update is called once per frame
    void Update () {
        if (GameDefine.kIsGamePause || GameDefine.kIsGameOver)
        {
            return;
        }

        mTimeIndex += Time.deltaTime;

        // The timer resets even when no tank can spawn, so the check happens at most once per 0.5
        // seconds.
        if (mTimeIndex > 0.5f)
        {
            mTimeIndex = 0;

            if (IsAbleBornNewTank())
            {
                CreateTank();
            }
        }
    }

    private void CreateTank()
    {
        List<Vector3> canUseList = new List<Vector3>();
        for (int i = 0; i < mBornPointList.Count; ++i)
        {
            if (MyCamera.GetIntance().IsInCamera(mBornPointList[i]))
            {
                canUseList.Add(mBornPointList[i]);
            }
        }

        // Any on-camera point is preferred over an off-camera one, whatever its distance to the
        // player.
        if (canUseList.Count > 0)
        {
            int nRand = GameDefine.GetRandNum(0, canUseList.Count);
            Vector3 v = canUseList[nRand];
            CreateTankByPoint(v);
        }
        else
        {
            // When no point is on camera, the tank appears at the point with the smallest
            // straight-line distance to the player; on a tie the earlier point is kept, because
            // only a strictly smaller distance replaces it.
            int nearestNum = 0;
            float minDis = 999999f;
            Vector3 playerPos = GameLayer.GetInstance().mTank.transform.position;
            // With no born points nearestNum stays 0 and the indexing throws, so at least one
            // TankBornPoint child is needed.
            for (int i = 0; i < mBornPointList.Count; ++i)
            {
                float dis = Vector3.Distance(mBornPointList[i], playerPos);
                if (dis < minDis)
                {
                    minDis = dis;
                    nearestNum = i;
                }
            }  

            Vector3 v = mBornPointList[nearestNum];
            CreateTankByPoint(v);

        }
    }

}
