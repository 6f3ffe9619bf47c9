/*
 * A singleton orthographic camera whose width matches the map and which scrolls vertically after
 * the player's tank. SetCamera must run after GameMap's corner points are set. It sizes the
 * camera, publishes the static view size used by other classes, and fixes the x position and the
 * allowed y range. Update then steps the camera toward the tank's y each frame unless the game is
 * paused or over. Both IsInCamera overloads test only vertical distance from the camera centre.
 */
using UnityEngine;

public class MyCamera : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake; if several cameras carry this script, the last one to wake wins.
    /// </summary>
    private static MyCamera pIntance;
    [HideInInspector]
    public static float mCameraHeight = 1;
    [HideInInspector]
    public static float mCameraWidth = 1;

    [HideInInspector]
    public static float mMapWidth;
    [HideInInspector]
    public static float mMapHeight;

    private float mAspectRatio;
    private float mCameraX;
    private float mCameraMinY;
    private float mCameraMaxY;

    public static MyCamera GetIntance()
    {
        return pIntance;
    }

    void Awake()
    {
        pIntance = this;
    }

    /// <summary>
    /// The whole sprite height must fit inside the view. With a view height of 10 and a sprite 2
    /// tall, the centre must be within 4 units of the camera's y. Objects without a SpriteRenderer
    /// count as outside.
    /// </summary>
    public bool IsInCamera(GameObject pObject)
    {
        //先以渲染图判断物体，未加判断渲染器的组件
        SpriteRenderer pSprite = pObject.GetComponent<SpriteRenderer>();
        //有的物体没有图，比如空的子物体。
        if (pSprite)
        {
            float pLenVar = Mathf.Abs(pObject.transform.position.y - transform.position.y);
            float pMaxLen = (mCameraHeight * 0.5f - pSprite.bounds.size.y * 0.5f);
            if (pLenVar < pMaxLen)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Point version with no size margin: inside means strictly within half the view height of the
    /// camera's y.
    /// </summary>
    public bool IsInCamera(Vector3 pVec)
    {
        float pLenVar = Mathf.Abs(pVec.y - transform.position.y);
        
        float pMaxLen = (mCameraHeight * 0.5f);
        if (pLenVar < pMaxLen)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SetCamera()
    {
        //摄像机对应的长宽比例
        mAspectRatio = Screen.height * 1.0f / Screen.width;

        mMapWidth = GameMap.mRightTopPoint.x - GameMap.mLeftBottomPoint.x;
        mMapHeight = GameMap.mRightTopPoint.y - GameMap.mLeftBottomPoint.y;

        // Orthographic size is half the view height. Setting it to half the map width times
        // height/width makes the view exactly as wide as the map. For a map 10 wide on a 1080x1920
        // screen, the size is about 8.89 and the height about 17.78.
        float pSize = mMapWidth * 0.5f * mAspectRatio;

        GetComponent<Camera>().orthographicSize = pSize;

        mCameraHeight = pSize * 2;
        mCameraWidth = mCameraHeight / mAspectRatio;
        //调整摄像机的坐标,除以2
        mCameraX = GameMap.mLeftBottomPoint.x + mCameraWidth * 0.5f;
        mCameraMinY = GameMap.mLeftBottomPoint.y + mCameraHeight * 0.5f;
        // The camera centre is kept half a view from each map edge, so the view never shows past
        // the map's bottom or top.
        mCameraMaxY = GameMap.mRightTopPoint.y - mCameraHeight * 0.5f;
        transform.position = new Vector3(mCameraX, mCameraMinY, -10);
    }

    void Update()
    {
        if (GameDefine.kIsGamePause || GameDefine.kIsGameOver)
        {
            return;
        }
        MoveCamera();
    }

    private void MoveCamera()
    {
        // By default the camera moves at the tank's own speed.
        float pCameraSpeed = GameLayer.GetInstance().mTank.GetComponent<Tank>().mSpeedVar;
        float pTankMaxY = GameLayer.GetInstance().mTank.transform.position.y;
        // pSpeedFactor is a dead zone: the camera moves only while it is more than this far from
        // the target y.
        float pSpeedFactor = 0.5f;

        // When the target y is clamped to a map edge, the dead zone shrinks to 0.05 so the camera
        // settles close to the bound.
        if (pTankMaxY < mCameraMinY)
        {
            pTankMaxY = mCameraMinY;
            pSpeedFactor = 0.05f;
        }
        if (pTankMaxY > mCameraMaxY)
        {
            pTankMaxY = mCameraMaxY;
            pSpeedFactor = 0.05f;
        }

        // A stationary tank gets a slow, fixed 1 unit per second catch-up.
        if (!GameLayer.GetInstance().mTank.GetComponent<Tank>().mIsMove)
        {
            pCameraSpeed = 1.0f;
            pSpeedFactor = 0.05f;
        }

        // This is checked last, so it overrides the earlier cases with 1.2 times the tank speed
        // and a 0.2 dead zone.
        if (GameLayer.GetInstance().mTank.GetComponent<Tank>().mIsSendToHole)
        {
            pCameraSpeed = GameLayer.GetInstance().mTank.GetComponent<Tank>().mSpeedVar * 1.2f;
            pSpeedFactor = 0.2f;
        }

        int pDir = 0;
        float pCameraY = transform.position.y;
        if (Mathf.Abs(pCameraY - pTankMaxY) > pSpeedFactor)
        {
            if (pCameraY < pTankMaxY)
            {
                pDir = 1;
            }
            else
            {
                pDir = -1;
            }
        }

        if (pDir != 0)
        {
            if (pDir == 1)
            {
                pCameraY += pCameraSpeed * Time.deltaTime;
            }
            else
            {
                pCameraY -= pCameraSpeed * Time.deltaTime;
            }

            // The clamp is applied after the step, so an overshooting frame never moves the view
            // past the map bounds.
            if (pCameraY < mCameraMinY)
            {
                pCameraY = mCameraMinY;
            }
            else if (pCameraY > mCameraMaxY)
            {
                pCameraY = mCameraMaxY;
            }

            transform.position = new Vector3(mCameraX, pCameraY, -10);
        }
    }

}
