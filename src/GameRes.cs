/*
 * Scene-wide store of prefabs and sprites. Fields are assigned in the inspector, and Awake fills
 * frame lists from Resources and publishes this component through GetInstance. Spawners such as
 * GameOver.CreateGameOver and Grenade.CreateGrenade call GetInstance, so this object must have
 * awoken before they run.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameRes : MonoBehaviour
{
    /// <summary>
    /// Null until a GameRes wakes; if several wake, the last one replaces the others.
    /// </summary>
    private static GameRes pInstance = null;

    public GameObject mLaser;
    public GameObject mLifeBar;
    public GameObject mRip;
    public GameObject mGameText;
    public GameObject mPauseObject;
    public GameObject mGameOverObject;
    public GameObject mEatPropObject;

    public GameObject mSnakeHead;
    public GameObject mSnakeBody;
    public GameObject mSnakeTail;
    public GameObject mGroundBkObject;
    public GameObject mNewBrickObject;

    public Sprite mMine01;
    public Sprite mMine02;

    /// <summary>
    /// Three frame sequences, at indexes 0, 1 and 2, filled in InitSprite with 25, 23 and 6 frames.
    /// </summary>
    [HideInInspector]
    public List<List< Sprite>> mBombListArray = new List<List<Sprite>>();
    [HideInInspector]
    public List< Sprite > mNewBrickSpriteList = new List< Sprite >();
    [HideInInspector]
    public List< Sprite > mEatPropSpriteList = new List< Sprite >();

    public Sprite mSnakeSpriteBody01;
    public Sprite mSnakeSpriteBody02;

    public GameObject mEnemyTank;
    public GameObject mBullet01;
    public GameObject mGrenadeObject;
    public GameObject mBounceBulletObject;


    public static GameRes GetInstance()
    {
        return pInstance;
    }

    void Awake()
    {
        pInstance = this;

        mEatPropSpriteList.Clear();
        mNewBrickSpriteList.Clear();
        mBombListArray.Clear();

        InitSprite();
    }

    private void InitSprite()
    {
        // The three inner lists are created first so indexes 0 to 2 exist before frames are added
        // to them.
        for(int j = 0; j < 3; j++ )
        {
            List< Sprite > pSpriteList = new List< Sprite >();
            mBombListArray.Add(pSpriteList);
        }

        for (int i = 0; i < 25; i++)
        {
            // Numbers are zero-padded to two digits: i = 0 gives "01", so the first path ends
            // "_01" and the last "_25". A missing file still adds a null entry, so frame indexes
            // stay aligned.
            string pNum = string.Format("{0:D2}", i + 1);
            string pPicName = "Animate/Bomb/Boom01_" + pNum;
            Sprite tempSprite = Resources.Load(pPicName, typeof(Sprite)) as Sprite;
            mBombListArray[0].Add(tempSprite);
        }

        for (int i = 0; i < 23; i++)
        {
            string pNum = string.Format("{0:D2}", i + 1);
            string pPicName = "Animate/Bomb02/GL_NewBomb04_" + pNum;
            Sprite tempSprite = Resources.Load(pPicName, typeof(Sprite)) as Sprite;
            mBombListArray[1].Add(tempSprite);
        }

        for (int i = 0; i < 6; i++)
        {
            string pNum = string.Format("{0:D2}", i + 1);
            // This name has no separator before the number, so the frames are "GL_BombBo01" to
            // "GL_BombBo06".
            string pPicName = "Animate/Bomb03/GL_BombBo" + pNum;
            Sprite tempSprite = Resources.Load(pPicName, typeof(Sprite)) as Sprite;
            mBombListArray[2].Add(tempSprite);
        }

        for (int i = 0; i < 6; i++)
        {
            string pNum = string.Format("{0:D2}", i + 1);
            string pPicName = "Sprite/NewBrick" + pNum;
            Sprite tempSprite = Resources.Load(pPicName, typeof(Sprite)) as Sprite;
            mNewBrickSpriteList.Add(tempSprite);
        }

        // Four sprites, indexed 0 to 3, from "GL_EatProp01" to "GL_EatProp04".
        for (int i = 0; i < 4; i++)
        {
            string pNum = string.Format("{0:D2}", i + 1);
            string pPicName = "Sprite/GL_EatProp" + pNum;
            Sprite tempSprite = Resources.Load(pPicName, typeof(Sprite)) as Sprite;
            mEatPropSpriteList.Add(tempSprite);
        }
    }



}
