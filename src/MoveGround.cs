/*
 * Moves a platform back and forth forever between its start position and its child named Point,
 * pausing at each end. Start reads both positions and hides the marker. MoveToEndPoint and
 * BackToBeginPoint then each build a DOTween sequence that waits, then moves linearly over
 * mDuration. When one sequence completes, it starts the other.
 */
using UnityEngine;
using DG.Tweening;

public class MoveGround : MonoBehaviour {

    [SerializeField]
    private float mStayBeginPointTime;
    [SerializeField]
    private float mStayEndPointTime;
    [SerializeField]
    private float mDuration = 1;

    private Vector3 mBeginVec;
    private Vector3 mEndVec;

	// Use this for initialization
	void Start () {
        mBeginVec = transform.position;
        mEndVec = transform.Find("Point").gameObject.transform.position;
        transform.Find("Point").gameObject.SetActive(false);
        MoveToEndPoint();
	}

    private void MoveToEndPoint()
    {
        Sequence pSeq = DOTween.Sequence();
        pSeq.AppendInterval(mStayBeginPointTime).Append(transform.DOMove(mEndVec, mDuration, false).SetEase(Ease.Linear))
            .OnComplete(BackToBeginPoint);
    }

    private void BackToBeginPoint()
    {
        Sequence pSeq = DOTween.Sequence();
        pSeq.AppendInterval(mStayEndPointTime).Append(transform.DOMove(mBeginVec, mDuration, false).SetEase(Ease.Linear))
            .OnComplete(MoveToEndPoint);
    }
}
