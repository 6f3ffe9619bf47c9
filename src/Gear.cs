using UnityEngine;
using DG.Tweening;


/// <summary>
/// 齿轮的旋转
/// </summary>
public class Gear : MonoBehaviour
{
    //是否可以旋转
    private bool mIsAbleRotate = false;

    /// <summary>
    /// Total angle turned so far; it can overshoot mMaxAngle by one frame's step before rotation
    /// stops.
    /// </summary>
    private float mAngle = 0f;

    //最大旋转的角度
    [SerializeField]
    private float mMaxAngle = 90f;

    //旋转的速度
    [SerializeField]
    private float mRotateSpeed = 50f;

    //是否旋转完毕，要不要开始旋转挨着的物体了
    [HideInInspector]
    public bool mIsRotateOver = false;

	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {

        if (mIsAbleRotate == false)
        {
            //不能旋转，直接返回
            return;
        }

        mAngle += Time.deltaTime * mRotateSpeed;
        transform.eulerAngles = new Vector3(0f, 0f, mAngle);

        if( mAngle >= mMaxAngle )
        {
            mIsRotateOver = true;
            mIsAbleRotate = false;
        }
	}

    /// <summary>
    /// Any collision starts the turn, and a hit after the turn has ended starts it again from the
    /// angle already reached.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        mIsAbleRotate = true;
    }
}
