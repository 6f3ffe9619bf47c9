using UnityEngine;

/// <summary>
/// The direction pad: presses on the left half of the screen steer the player's tank toward the
/// press point seen from the pad's centre; a release stops it.
/// </summary>
public class DirectionButton : MonoBehaviour
{
    // touch input on a phone, mouse elsewhere
    public static bool mIsPlayOnPhone = false;

    private float mR;

    // judge is in rect -----------------------
    public bool IsInRect(Vector3 pVec)
    {
        Vector3 pPos = transform.position;
        pPos.z = 0;
        pVec.z = 0;
        if (Vector3.Distance(pVec, pPos) < mR * 2)
        {
            return true;
        }
        return false;
    }

    void Awake()
    {
        mIsPlayOnPhone = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        SetCircleR();
    }

    // set CircleR ---------------------
    void SetCircleR()
    {
        float height = Camera.main.orthographicSize * 2;
        mR = GameDefine.GetUISizeInWorld(GetComponent<RectTransform>().sizeDelta, height).x * 0.5f;
    }

    void Update()
    {
        if (mIsPlayOnPhone)
        {
            TouchControll();
        }
        else
        {
            KeyboardControll();
        }
    }

    // on window ---------------------
    void KeyboardControll()
    {
        Vector2 touchesVec = Input.mousePosition;

        if (Input.GetMouseButtonDown(0))
        {
            PlayerTouch(touchesVec, 1);
        }
        else
        if (Input.GetMouseButton(0))
        {
            PlayerTouch(touchesVec, 2);
        }
        else
        if (Input.GetMouseButtonUp(0))
        {
            PlayerTouch(touchesVec, 3);
        }
    }

    // on phone ---------------------
    void TouchControll()
    {
        Touch[] touches = Input.touches;
        foreach (Touch touch in touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                PlayerTouch(touch.position, 1);
            }
            else
                if (touch.phase == TouchPhase.Moved)
                {
                    PlayerTouch(touch.position, 2);
                }
                else
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        PlayerTouch(touch.position, 3);
                    }
        }
    }

    // player touch: 1 down, 2 drag, 3 up -------------
    void PlayerTouch(Vector2 pTouchVec, int pState)
    {
        if (GameDefine.kIsGamePause || GameDefine.kIsGameOver)
        {
            return;
        }

        // the right half belongs to the fire buttons
        if (pTouchVec.x >= Screen.width * 0.5)
        {
            return;
        }

        Tank pTank = GameLayer.GetInstance().mTank.GetComponent<Tank>();

        if (pState == 3)
        {
            pTank.mIsMove = false;
            return;
        }

        Vector3 v = Camera.main.ScreenToWorldPoint(new Vector3(pTouchVec.x, pTouchVec.y, 0));
        Vector3 pPos = transform.position;
        float disx = v.x - pPos.x;
        float disy = v.y - pPos.y;

        // the larger axis wins
        MoveDirection pDir;
        if (Mathf.Abs(disx) > Mathf.Abs(disy))
        {
            pDir = disx > 0 ? MoveDirection.kMoveRight : MoveDirection.kMoveLeft;
        }
        else
        {
            pDir = disy > 0 ? MoveDirection.kMoveUp : MoveDirection.kMoveDown;
        }

        // a drag only turns the tank
        if (pState == 2 && pTank.mIsMove && pTank.mMoveDirection == pDir)
        {
            return;
        }

        pTank.Move(pDir, true);
    }
}
