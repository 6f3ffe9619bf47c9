/*
 * A health bar that follows its owner and shows a fraction by cropping a red or green texture.
 * CreateLifeBar instantiates and initializes it, SetFillAmount rebuilds the fill sprite, and
 * Update repositions it above the owner every frame.
 */
using UnityEngine;

public class LifeBar : MonoBehaviour {

    [SerializeField]
    private Texture2D mTextureRed;
    [SerializeField]
    private Texture2D mTextureGreen;


    private Texture2D mTexture;
    private GameObject mFather;
    private GameObject mLife;
    

    public static GameObject CreateLifeBar(GameObject pFather, bool pIsEnemy, float pScale = 0.95f) {
        GameObject go = Instantiate(GameRes.GetInstance().mLifeBar);
        go.GetComponent<LifeBar>().InitLifeBar(pFather,pIsEnemy,pScale);
        return go;
    }

    public void SetFillAmount(float pFillAmount) {
        SetTexture(pFillAmount);
    }

    void SetTexture(float pFillAmount) {
        // The rect keeps the left part of the texture and the pivot is its left-middle point. A
        // 100-pixel texture at 0.25 gives a 25-pixel bar that shrinks toward its left end.
        Sprite pSprite = Sprite.Create(mTexture , new Rect(0,0 , mTexture.width * pFillAmount , mTexture.height) , new Vector2(0,0.5f));
        mLife.GetComponent<SpriteRenderer>().sprite = pSprite;
    }

    void InitLifeBar(GameObject pFather, bool pIsEnemy, float pScale) {
        mFather = pFather;
        mLife = transform.Find("Life").gameObject;
        Vector3 pVec = mLife.transform.localPosition;
        // Shifts the fill left by half the frame width so it starts at the frame's left edge.
        pVec.x -=  GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.5f;
        mLife.transform.localPosition = pVec;
        if (pIsEnemy) {
            mTexture = mTextureRed;
        }
        else {
            mTexture = mTextureGreen;
        }
        SetTexture(1);
        SetPosition();
        gameObject.transform.localScale *= pScale;
    }

    public void SetPosition() {
        Vector3 pVec = mFather.transform.position;
        pVec.y += 0.8f;
        if (mFather.tag == "MyTank") {
            MoveDirection dir = mFather.GetComponent<BaseTank>().mMoveDirection;
            if (dir == MoveDirection.kMoveLeft) {
                pVec.x += 0.09f;
            }
            if (dir == MoveDirection.kMoveRight) {
                pVec.x -= 0.09f;
            }
        }
        gameObject.transform.position = pVec;
    }

    // Update is called once per frame
    void Update () {
        SetPosition();
	}
}
