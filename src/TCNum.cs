/*
 * Builds a number from one child object per character, each showing the sprite loaded from
 * Resources for that character, and lays the children side by side around an anchor point.
 * CreateNum makes the root, sets the anchor and style, then calls ShowNewNum, which can be called
 * again to replace the digits. SetTransparent tints all the digits, and its alpha is reapplied to
 * every new set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// A number drawn with one digit picture a character. Style 1: UI digits (Image) under a Canvas
/// object; style 2: world digits (SpriteRenderer) with no parent.
/// </summary>
public class TCNum : MonoBehaviour
{
    // 0..1 of the whole number's width and height that sits on the root's position
    private Vector2 mAnchor;
    private int mStyle = 1;
    private float mAlpha = 1;
    private List<GameObject> mNumList = new List<GameObject>();

    public static GameObject CreateNum(Vector2 pAnchor, Vector3 pVec, int pStyle, string pText, GameObject pParent)
    {
        GameObject pObject = new GameObject();
        pObject.name = "TCNum";
        pObject.transform.position = pVec;
        if (pStyle == 1)
        {
            // The root is parented keeping its world position, so pVec stays where the number
            // appears.
            pObject.transform.SetParent(pParent.transform, true);
        }

        TCNum pNum = pObject.AddComponent<TCNum>();
        pNum.mAnchor = pAnchor;
        pNum.mStyle = pStyle;
        pNum.ShowNewNum(pText);
        return pObject;
    }

    public void ShowNewNum(string pText)
    {
        // Old digits are destroyed and removed before the new text is built, so the list holds
        // only the current children.
        foreach (GameObject pOld in mNumList)
        {
            Destroy(pOld);
        }
        mNumList.Clear();

        // build the digits, measuring the whole number
        List<float> pWidthList = new List<float>();
        float pWidth = 0;
        float pHeight = 0;
        foreach (char c in pText)
        {
            GameObject pChild = new GameObject();
            pChild.name = c.ToString();
            Sprite pSprite;
            if (mStyle == 1)
            {
                // The file name ends in the character itself, so each character in pText needs a
                // matching sprite.
                pSprite = Resources.Load("Sprite/Num/UINum_" + c, typeof(Sprite)) as Sprite;
                pChild.AddComponent<Image>().sprite = pSprite;
            }
            else
            {
                pSprite = Resources.Load("Sprite/Num/WorldNum_" + c, typeof(Sprite)) as Sprite;
                SpriteRenderer pRender = pChild.AddComponent<SpriteRenderer>();
                pRender.sprite = pSprite;
                pRender.sortingLayerName = "UILayer";
            }
            // Passing false keeps local values, so the digit sits in the root's local space for
            // the layout below.
            pChild.transform.SetParent(transform, false);

            float w = pSprite.bounds.size.x;
            pWidthList.Add(w);
            pWidth += w;
            if (pSprite.bounds.size.y > pHeight)
            {
                pHeight = pSprite.bounds.size.y;
            }
            mNumList.Add(pChild);
        }

        // lay them out left to right in local space
        float x = -mAnchor.x * pWidth;
        float y = -mAnchor.y * pHeight + pHeight * 0.5f;
        for (int i = 0; i < mNumList.Count; i++)
        {
            mNumList[i].transform.localPosition = new Vector3(x + pWidthList[i] * 0.5f, y, 0);
            mNumList[i].transform.localScale = new Vector3(1, 1, 1);
            x += pWidthList[i];
        }

        // Applies the last alpha, so a faded number stays faded after its text changes.
        SetTransparent(mAlpha);
    }

    public void SetTransparent(float pVar)
    {
        mAlpha = pVar;
        foreach (GameObject pChild in mNumList)
        {
            if (mStyle == 1)
            {
                Color c = pChild.GetComponent<Image>().color;
                // Only alpha changes; the colour's RGB is kept.
                pChild.GetComponent<Image>().color = new Color(c.r, c.g, c.b, pVar);
            }
            else
            {
                Color c = pChild.GetComponent<SpriteRenderer>().color;
                pChild.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, pVar);
            }
        }
    }
}
