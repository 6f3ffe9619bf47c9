/*
 * Moves a given object to a destination over a set time with a linear DOTween tween, in local or
 * world space, then destroys it. CreateShowWord spawns a helper object named "ShowWord" that
 * carries this component, and the helper destroys itself along with the object when the tween
 * completes.
 */
using UnityEngine;
using DG.Tweening;

public class FlyWord : MonoBehaviour {

    private GameObject mObject;

    public static void CreateShowWord(GameObject p, float pFlyTime, Vector3 pDesPoint, bool pIsLocal = false)
    {
        GameObject pObject = new GameObject();
        pObject.name = "ShowWord";
        pObject.AddComponent<FlyWord>();
        pObject.GetComponent<FlyWord>().InitShowWord(p, pFlyTime, pDesPoint, pIsLocal);
    }

    void InitShowWord(GameObject p, float pFlyTime, Vector3 pDesPoint,bool pIsLocal)
    {
        mObject = p;

        if (pIsLocal)
        {
            mObject.transform.DOLocalMove(pDesPoint, pFlyTime, false).SetEase(Ease.Linear).OnComplete(MoveOver);
        }
        else
        {
            mObject.transform.DOMove(pDesPoint, pFlyTime, false).SetEase(Ease.Linear).OnComplete(MoveOver);
        }

    }

    void MoveOver()
    {
        Destroy(mObject);
        Destroy(gameObject);
    }
}
