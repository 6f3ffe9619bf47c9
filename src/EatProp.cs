/*
 * A pickup that CreateEatProp places at one of EatPropManager's spawn points. When the player's
 * tank enters its trigger it gives 5 life or 10 shots of one ammo type, then leaves the manager's
 * list and is destroyed.
 */
using UnityEngine;

/// <summary>
/// A pickup on the map: ammo A, B, C or life, taken by the player's tank.
/// </summary>
public class EatProp : MonoBehaviour
{
    // the spawn point it holds (EatPropManager)
    [HideInInspector]
    public int mPointNum;

    private EatPropType mEatPropType;
    private bool mIsEaten = false;

    public static GameObject CreateEatProp(EatPropType pType, Vector3 pVec, int pPointNum)
    {
        GameObject pObject = Instantiate(GameRes.GetInstance().mEatPropObject);
        pObject.transform.position = pVec;
        // The sprite list is indexed by the enum value, so its order must follow EatPropType: ammo
        // A, B, C, then life.
        pObject.GetComponent<SpriteRenderer>().sprite = GameRes.GetInstance().mEatPropSpriteList[(int)pType];

        EatProp pEatProp = pObject.GetComponent<EatProp>();
        pEatProp.mEatPropType = pType;
        pEatProp.mPointNum = pPointNum;
        return pObject;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (mIsEaten || collision.gameObject.tag != "MyTank")
        {
            return;
        }
        // Set at once so that a second trigger before the deferred Destroy gives nothing.
        mIsEaten = true;

        if (mEatPropType == EatPropType.kLife)
        {
            collision.gameObject.GetComponent<BaseTank>().AddLife(5);
            GameUI.GetIntance().AddFlyPic(true, 5, transform.position);
        }
        else
        {
            GameUI.GetIntance().AddBullet((int)mEatPropType, 10);
        }

        EatPropManager.GetInstance().mEatPropList.Remove(gameObject);
        Destroy(gameObject);
    }
}
