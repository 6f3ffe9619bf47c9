/*
 * Horizontal swipe paging for the level-select screen, driven through SelectGame on the Canvas.
 * Mouse press, drag and release are forwarded to PlayerTouch as states 1, 2 and 3. A press records
 * the start point and the layer's position; a drag moves mMoveLayer with the pointer. A release
 * turns the page through ClickNext or ClickPre, or otherwise hands the layer to ExcuteMovePage.
 * The static mIsAblePlayGame turns false once a drag passes a threshold, marking the gesture as a
 * swipe rather than a tap.
 */
using UnityEngine;

public class PlayerSlide : MonoBehaviour {

    private SelectGame mSelectGame;

    private float mScale;
    private Vector2 mBeginTouchPoint;
    private Vector3 mMoveLayerPoint;
    private float mRatio;
    [HideInInspector]
    public static bool mIsAblePlayGame = true;

	// Use this for initialization
	void Start () {
        mSelectGame = GameObject.Find("Canvas").GetComponent<SelectGame>();
        // Pixel thresholds are scaled against a 1334-pixel-wide screen. At 2668 pixels wide,
        // mScale is 2, so the tap limit is 100 pixels and the page limit 200.
        mScale = Screen.width / 1334.0f;
        // Converts pointer pixels to world units, with the full screen height equal to 10 units.
        // On a 1080-pixel-tall screen, a 108-pixel drag moves the layer 1 unit.
        mRatio = 10.0f / Screen.height;
	}
	
	// Update is called once per frame
	void Update () {
	    KeyboardControll();
	}

    void KeyboardControll()
    {
        Vector2 pVec = Input.mousePosition;
        // GetMouseButton is also true on the press frame, so the else-if order keeps press, drag
        // and release distinct.
        if (Input.GetMouseButtonDown(0))
        {
            PlayerTouch(pVec, 1);
        }
        else if (Input.GetMouseButton(0))
        {
            PlayerTouch(pVec, 2);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            PlayerTouch(pVec, 3);
        }
    }
    /// <summary>
    /// Touch equivalent of the mouse mapping. Only the Began, Moved and Ended phases are forwarded;
    /// Stationary and Canceled touches are ignored.
    /// </summary>
    void TouchControll()
    {
        Touch[] pTouch = Input.touches;
        foreach (Touch pTo in pTouch)
        {
            if (pTo.phase == TouchPhase.Began)
            {
                PlayerTouch(pTo.position, 1);
            }
            else if (pTo.phase == TouchPhase.Moved)
            {
                PlayerTouch(pTo.position, 2);
            }
            else if (pTo.phase == TouchPhase.Ended)
            {
                PlayerTouch(pTo.position, 3);
            }
        }
    }

    void PlayerTouch(Vector2 pVec, int pState)
    {
        // Input is ignored while SelectGame is animating a page change.
        if (mSelectGame.mIsPageMove)
        {
            return;
        }

        if (pState == 1)
        {
            mIsAblePlayGame = true;
            mBeginTouchPoint = pVec;
            mMoveLayerPoint = mSelectGame.mMoveLayer.transform.position;
        }
        else if (pState == 2)
        {
            if (Mathf.Abs(pVec.x - mBeginTouchPoint.x) > 50.0f * mScale)
            {
                mIsAblePlayGame = false;
            }
            float pX = pVec.x - mBeginTouchPoint.x;
            pX *= mRatio;
            // The layer follows the pointer from where it was at press time, so the drag is
            // absolute rather than accumulated.
            mSelectGame.mMoveLayer.transform.position = mMoveLayerPoint + new Vector3(pX, 0, 0);
        }
        else if (pState == 3)
        {
            bool pIsMovePage = false;
            // A release more than 100 * mScale pixels from the start turns the page: leftward goes
            // to the next page, rightward to the previous one.
            if (Mathf.Abs(pVec.x - mBeginTouchPoint.x) > 100.0f * mScale)
            {
                if (pVec.x < mBeginTouchPoint.x)
                {
                    pIsMovePage = mSelectGame.ClickNext();
                }
                else
                {                    
                    pIsMovePage = mSelectGame.ClickPre();
                }
            }

            // A short drag, or a page call that returns false, leaves positioning the layer to
            // ExcuteMovePage.
            if (!pIsMovePage)
            {
                mSelectGame.ExcuteMovePage();   
            }
        }
    }
}
