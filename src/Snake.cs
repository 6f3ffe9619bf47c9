/*
 * Spawns a chain of a head, mBodyNum body pieces and a tail under this object, lines them up
 * leftward from the head and links each to the next with a hinge joint. Start builds the chain
 * first, then GetPath sends only the head along the waypoints of this object's DOTweenPath, so the
 * rest of the chain is pulled along through the joints.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Snake : MonoBehaviour
{
    [SerializeField]
    private float mDoPathTime = 5.0f;

    [SerializeField]
    private int mBodyNum = 4;

    private GameObject mSnakeHead = null;
    private GameObject mSnakeTail = null;
    private readonly List<GameObject> mSnakeBodyList = new List<GameObject>();

    private Vector3[] mWayPointList;

    private void Start()
    {
        InitSnake();
        GetPath();
    }

    private void InitSnake()
    {
        // The head, body and tail prefabs need a SpriteRenderer for sizing; the head and body also
        // need a HingeJoint2D, and the body and tail a Rigidbody2D.
        mSnakeHead = Instantiate(GameRes.GetInstance().mSnakeHead);
        mSnakeHead.transform.position = transform.position;
        mSnakeHead.transform.SetParent(transform);

        /*判断头部方位*/
        float pHeadSize = mSnakeHead.GetComponent<SpriteRenderer>().bounds.size.x;
        Vector3 pCurrentPos = mSnakeHead.transform.position;
        // The cursor walks left from edge to edge: a head 1 unit wide at x 0 leaves it at -0.5, a
        // body 0.8 wide is centred at -0.9, and the cursor then moves to -1.3.
        pCurrentPos.x = pCurrentPos.x - pHeadSize * 0.5f;

        GameObject pLastPart = mSnakeHead;
        for (int i = 0; i < mBodyNum; i++)
        {
            GameObject pPart = Instantiate(GameRes.GetInstance().mSnakeBody);

            pPart.transform.SetParent(transform);

            float pSize = pPart.GetComponent<SpriteRenderer>().bounds.size.x;           
            pCurrentPos.x = pCurrentPos.x - pSize * 0.5f;
            pPart.transform.position = pCurrentPos;
            mSnakeBodyList.Add(pPart);

            pCurrentPos.x = pCurrentPos.x - pSize * 0.5f; 

            // Each part's hinge points at the next part's body, so the chain runs from head to
            // tail.
            pLastPart.GetComponent<HingeJoint2D>().connectedBody = pPart.GetComponent<Rigidbody2D>();

            pLastPart = pPart;
        }

        mSnakeTail = Instantiate(GameRes.GetInstance().mSnakeTail);
        mSnakeTail.transform.SetParent(transform);

        float pTailSize = mSnakeTail.GetComponent<SpriteRenderer>().bounds.size.x;

        pCurrentPos.x = pCurrentPos.x - pTailSize * 0.5f;
        mSnakeTail.transform.position = pCurrentPos;

        pLastPart.GetComponent<HingeJoint2D>().connectedBody = mSnakeTail.GetComponent<Rigidbody2D>();
    }

    private void GetPath()
    {
        DOTweenPath pPath = GetComponent<DOTweenPath>();

        int pNum = pPath.wps.Count;
        // DOPath takes an array, so the waypoints set in the editor are copied out of the
        // component's list.
        mWayPointList = new Vector3[pNum];

        for (int i = 0; i < pNum; i++)
        {
            mWayPointList[i] = pPath.wps[i];
        }

        // Linear easing keeps the speed constant over mDoPathTime seconds, and SetLookAt turns the
        // head toward a point just ahead on the curve.
        mSnakeHead.transform.DOPath(mWayPointList, mDoPathTime, PathType.CatmullRom, PathMode.TopDown2D).SetEase(Ease.Linear).SetLookAt(0.001f);
    }

    private void Update()
    {
       
    }
}
