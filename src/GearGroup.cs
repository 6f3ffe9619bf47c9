/*
 * Once the child "Gear1" reports that its Gear has finished rotating, this wakes the children
 * "AnchorObject1" to "AnchorObjectN" one at a time, mExcuteTimeVar seconds apart. Awake treats
 * every child except the gear as an anchor object, so N is childCount minus 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 齿轮群的运作
/// </summary>
public class GearGroup : MonoBehaviour {

    private GameObject mGear;
    private List< GameObject > mScaleObjectList;

    [SerializeField]
    private float mExcuteTimeVar = 1f;

    //当前放大到第几个物体了
    private int mCurrentPlayNum = -1;
    /// <summary>
    /// Replaced in Awake by the number of anchor children.
    /// </summary>
    private int mScaleObjectNum = 1;

	// Use this for initialization
	void Awake () {
        mScaleObjectNum = transform.childCount - 1;

        mScaleObjectList = new List< GameObject >();

        mGear = transform.Find("Gear1").gameObject;

        for (int i = 0; i < mScaleObjectNum; i++)
        {
            string pTemp = "AnchorObject" + (i + 1);
            GameObject pObject = transform.Find(pTemp).gameObject;
            mScaleObjectList.Add(pObject);
        }
    }

    /// <summary>
    /// Each run advances the index and wakes that object, waits, then chains the next run while any
    /// remain. With 3 anchors at 1s, they wake at 0, 1 and 2 seconds.
    /// </summary>
    private IEnumerator ExcuteObjectScale()
    {
        mCurrentPlayNum++;
        mScaleObjectList[mCurrentPlayNum].GetComponent<AnchorObject>().SetAwake(true);
        yield return new WaitForSeconds(mExcuteTimeVar);
        if (mCurrentPlayNum < (mScaleObjectList.Count - 1))
        {
            StartCoroutine(ExcuteObjectScale());
        }
    }

	// Update is called once per frame
	void Update () {
		// StartCoroutine runs up to its first yield straight away, so the index leaves -1 in the
		// same frame and the chain starts only once.
		if( mCurrentPlayNum == -1 )
        {
            //当前还没放大任何物体
            if( mGear.GetComponent<Gear>().mIsRotateOver == true )
            {
                StartCoroutine(ExcuteObjectScale());
            }
        }
	}
}
