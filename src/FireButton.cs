/*
 * Runs the fire control: a main button A for normal bullets, with two smaller buttons B and C
 * under it for the bounce and fast bullet types. Awake loads the pressed and released sprites from
 * Resources, derives circular hit radii from the UI sizes and scales the group for the screen's
 * aspect ratio. Each frame, mouse or touch input is mapped to press states. A press inside a
 * button starts repeated firing of its type at that type's interval, and a release ends it. Every
 * shot first asks GameUI to spend ammo and fires the player's Tank only if that succeeds.
 */
using UnityEngine;

public class FireButton : MonoBehaviour {

    // --------------------------------
    // texture
    private Sprite mFireButtonA_01;
    private Sprite mFireButtonA_02;
    private Sprite mFireButtonB_01;
    private Sprite mFireButtonB_02;
    private Sprite mFireButtonC_01;
    private Sprite mFireButtonC_02;

    // game object
    private GameObject mFireButtonA;
    private GameObject mFireButtonB;
    private GameObject mFireButtonC;
    private float mR_A;
    private float mR_B;

    // current bullet type  --------------------
    private BulletType mBulletType = BulletType.kBullet_Normal;

    // is fire bullet -------------------------
    private bool mIsFire;

    // fire time index ------------------------
    private float mFireTimeIndex;

    // fire time var --------------------------
    private float mFireTimeVar = 0.1f;



    // judge is in rect -----------------------
    public bool IsInRect(Vector3 pVec)
    {
        // Queried by EnemyTank to weight its turns; the zone is a circle of radius twice mR_A
        // around A, measured with z dropped.
        Vector3 pPos = mFireButtonA.transform.position;
        pPos.z = 0;
        pVec.z = 0;
        if (Vector3.Distance(pVec, pPos) < mR_A * 2)
        {
            return true;
        }
        return false;
    }






	void Awake() {
        // resource
        mFireButtonA_01 = Resources.Load("Sprite/FireButton/FireButtonA_01", typeof(Sprite)) as Sprite;
        mFireButtonA_02 = Resources.Load("Sprite/FireButton/FireButtonA_02", typeof(Sprite)) as Sprite;
        mFireButtonB_01 = Resources.Load("Sprite/FireButton/FireButtonB_01", typeof(Sprite)) as Sprite;
        mFireButtonB_02 = Resources.Load("Sprite/FireButton/FireButtonB_02", typeof(Sprite)) as Sprite;
        mFireButtonC_01 = Resources.Load("Sprite/FireButton/FireButtonC_01", typeof(Sprite)) as Sprite;
        mFireButtonC_02 = Resources.Load("Sprite/FireButton/FireButtonC_02", typeof(Sprite)) as Sprite;


        mFireButtonA = transform.Find("A").gameObject;
        mFireButtonB = transform.Find("A/B").gameObject;
        mFireButtonC = transform.Find("A/C").gameObject;

        // SetCircleR must run before ChangeSizeAndPosition, which scales the radii it computes.
        ResetTexture();
        SetCircleR();

        ChangeSizeAndPosition();
    }


    // set CircleR ---------------------
    void SetCircleR()
    {
        // orthographicSize is half the camera's view height in world units, so doubling it gives
        // the full height used to convert UI sizes. A's radius is half its converted width at 70%
        // size, enlarged by 10%; B and C share a radius taken from 75% of B's width.
        float height = Camera.main.orthographicSize * 2;

        mR_A = GameDefine.GetUISizeInWorld(mFireButtonA.GetComponent<RectTransform>().sizeDelta * 0.7f, height).x * 0.5f * 1.1f;
        mR_B = GameDefine.GetUISizeInWorld(mFireButtonB.GetComponent<RectTransform>().sizeDelta * 0.75f, height).x * 0.5f * 1.0f;
    }

    // change Size and Position by phone -----------------
    void ChangeSizeAndPosition()
    {
        float v = 1;
        // The width-to-height ratio picks the scale. 1024x768 gives 1.33, so A shrinks to 0.55 and
        // shifts 20 right and 30 down; 960x640 gives 1.5, with 0.6 and the same shift; 1280x800
        // gives 1.6 and 0.7; 1920x1080 gives 1.78 and 0.8.
        float n = Screen.width * 1.0f / Screen.height;
        Vector3 pos = transform.Find("A").transform.localPosition;
        if (n < 1.4f)
        {
            v = 0.55f;
            pos.x += 20;
            pos.y -= 30;
        }
        else
        if (n < 1.52)
        {
            v = 0.6f;
            pos.x += 20;
            pos.y -= 30;
        }
        else
            if (n < 1.7)
            {
                v = 0.7f;
            }
            else
            {
                v = 0.8f;
            }

        // A is scaled from this object's own scale, and B and C follow as its children; the hit
        // radii are scaled by the same factor so touches match the drawn size.
        mFireButtonA.transform.localScale = transform.localScale * v;
        mR_A *= v;
        mR_B *= v;
        transform.Find("A").transform.localPosition = pos;
    }

    void ResetTexture()
    {
        mFireButtonA.GetComponent<UnityEngine.UI.Image>().sprite = mFireButtonA_01;
        mFireButtonB.GetComponent<UnityEngine.UI.Image>().sprite = mFireButtonB_01;
        mFireButtonC.GetComponent<UnityEngine.UI.Image>().sprite = mFireButtonC_01;
    }


    void Update() {

        // DirectionButton.mIsPlayOnPhone chooses between touch and mouse input; PlayerFire runs
        // every frame either way to repeat shots while a button is held.
        if (DirectionButton.mIsPlayOnPhone)
        {
            TouchControll();
        }
        else
        {
            KeyboardControll();
        }

        PlayerFire();
    }

    // player fire ------------------------
    void PlayerFire()
    {
        if (GameDefine.kIsGamePause || GameDefine.kIsGameOver)
        {
            return;
        }

        if (mIsFire)
        {
            mFireTimeIndex += Time.deltaTime;
            // Shots repeat every mFireTimeVar seconds while held; a pause or game over only
            // freezes the timer and leaves the held state as it is.
            if (mFireTimeIndex > mFireTimeVar)
            {
                mFireTimeIndex = 0;
                TankFire(mBulletType);
            }
        }
    }

    // tank should fire ------------------
    void TankFire(BulletType pType)
    {
        // The bullet type's int value is passed to GameUI, and the tank fires only when that call
        // returns true.
        if (GameUI.GetIntance().UseBullet((int)(pType)))
        {
            GameLayer.GetInstance().mTank.GetComponent<Tank>().Fire(pType);
        }
    }

    // begin to fire bullet --------------
    void BeginFire(BulletType pType)
    {
        mBulletType = pType;
        mIsFire = true;
        // Setting the timer to 100 makes the PlayerFire call at the end fire at once, so the first
        // shot comes on the press rather than one interval later.
        mFireTimeIndex = 100;

        // set fire var
        if (mBulletType == BulletType.kBullet_Normal)
        {
            // Intervals are 0.15 seconds for normal, 0.5 for bounce and 0.3 for fast; the starting
            // 0.1 applies only to a type not listed here.
            mFireTimeVar = 0.15f;
        }

        else
            if (mBulletType == BulletType.kBullet_Bounce)
            {
                mFireTimeVar = 0.5f;
            }
            else
                if (mBulletType == BulletType.kBullet_Fast)
                {
                    mFireTimeVar = 0.3f;
                }

        PlayerFire();
    }

    // stop fire ---------------------
    void StopFire()
    {
        mIsFire = false;
        mFireTimeIndex = 0;
    }

    // on window ---------------------
    void KeyboardControll()
    {
        // Mouse states map to the codes PlayerTouch uses: 1 for press, 2 for hold and 3 for
        // release; at most one is sent per frame.
        Vector2 touchesVec = Input.mousePosition;

        // judge input  --------
        if (Input.GetMouseButtonDown(0))  //判断是否存在触控
        {
            PlayerTouch(touchesVec, 1);
        }
        else
        if (Input.GetMouseButton(0))//判断是否还在拖动           
        {
            PlayerTouch(touchesVec, 2);
        }
        else
        if (Input.GetMouseButtonUp(0))//判断是否已经停止拖动        
        {
            PlayerTouch(touchesVec, 3);
        }
    }


    // on phone ---------------------
    void TouchControll()
    {

        Touch[] touches = Input.touches;//获取屏幕触点集合
        foreach (Touch touch in touches)
        {
            // Stationary touches send nothing, so a finger held still keeps firing without
            // producing new events.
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

    // player touch -------------------------------
    void PlayerTouch(Vector2 pTouchVec, int pState)
    {
        // Touches on the left half belong to the direction control and are ignored here, but for
        // the release of the last finger, which stops firing.
        if (pTouchVec.x < Screen.width * 0.5 && (pState != 3 || Input.touches.Length > 1))
        {
            return;
        }



        // Dragging is ignored, so a finger that slides off a button keeps firing until it is
        // lifted.
        if (pState == 2)
        {
            return;
        }

        // Any release that passes the check above stops firing and restores all three released
        // sprites, whichever button was held. With the mouse, Input.touches is empty, so a release
        // on the left half also reaches this point.
        if (pState == 3)
        {
            StopFire();
            ResetTexture();
            return;
        }

        Vector3 v = Camera.main.ScreenToWorldPoint(new Vector3(pTouchVec.x, pTouchVec.y, 0));
        v.z = 0;

        Vector3 pAPos = mFireButtonA.transform.position;
        Vector3 pBPos = mFireButtonB.transform.position;
        Vector3 pCPos = mFireButtonC.transform.position;

        float disx = 0;
        float disy = 0;
        float nDis = 0;

        // judge button A ---------------
        disx = v.x - pAPos.x;
        disy = v.y - pAPos.y;
        nDis = Mathf.Sqrt(disx * disx + disy * disy);
        // Buttons are tested in the order A, B, C, and the first hit wins; B and C share the
        // radius mR_B, and a press outside all three does nothing.
        if (nDis < mR_A)
        {
            Touch(1);
            return;
        }

        // judge button B ---------------
        disx = v.x - pBPos.x;
        disy = v.y - pBPos.y;
        nDis = Mathf.Sqrt(disx * disx + disy * disy);
        if (nDis < mR_B)
        {
            Touch(2);
            return;
        }

        // judge button C ---------------
        disx = v.x - pCPos.x;
        disy = v.y - pCPos.y;
        nDis = Mathf.Sqrt(disx * disx + disy * disy);
        if (nDis < mR_B)
        {
            Touch(3);
            return;
        }

        return;
    }


    void Touch(int pTag)
    {
        // Each tag swaps that button to its pressed sprite and begins firing its bullet type;
        // ResetTexture undoes the sprite on release.
        if (pTag == 1)
        {
            mFireButtonA.GetComponent<UnityEngine.UI.Image>().sprite = mFireButtonA_02;
            BeginFire(BulletType.kBullet_Normal);
        }
        else
            if (pTag == 2)
            {
                mFireButtonB.GetComponent<UnityEngine.UI.Image>().sprite = mFireButtonB_02;
                BeginFire(BulletType.kBullet_Bounce);
            }
            else
                if (pTag == 3)
                {
                    mFireButtonC.GetComponent<UnityEngine.UI.Image>().sprite = mFireButtonC_02;
                    BeginFire(BulletType.kBullet_Fast);
                }
    }
}
