/*
 * A pause menu created on the scene's Canvas from the GameRes prefab. Its three children Button01
 * to Button03 resume the game, reload the GameLayer scene, or load MainMenu. CreatePauseGame
 * instantiates the prefab and attaches this component. InitPauseGame then wires the buttons and
 * plays the entry animation. This class only clears GameDefine.kIsGamePause on resume; it never
 * sets it.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PauseGame : MonoBehaviour {

    public static void CreatePauseGame()
    {
        GameObject pPauseObject = Instantiate(GameRes.GetInstance().mPauseObject, new Vector3(0, 0, 0), Quaternion.identity);
        GameObject pCanvas = GameObject.Find("Canvas");
        // Passing false keeps the prefab's local layout relative to the canvas instead of
        // preserving its world position. The scale is then reset to 1.
        pPauseObject.transform.SetParent(pCanvas.transform, false);
        pPauseObject.transform.localScale = new Vector3(1, 1, 1);
        pPauseObject.AddComponent<PauseGame>();
        pPauseObject.GetComponent<PauseGame>().InitPauseGame();
    }

    private void InitPauseGame()
    {
        for (int i = 0; i < 3; i++)
        {
            string pName = "Button0" + (i + 1).ToString();
            // Each button must exist under that exact name, because a failed Find returns null and
            // .gameObject would throw.
            GameObject pButton = transform.Find(pName).gameObject;

            // pButton is declared inside the loop, so each listener captures its own button rather
            // than the last one.
            pButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                ButtonClick(pButton);
            }
            );
        }
        ObjectMove();
    }

    private void ObjectMove()
    {
        GameObject pPauseLabel = transform.Find("Pause").gameObject;
        // The title pops in, shrinking from 3.5 times its size to normal over 0.35 seconds.
        pPauseLabel.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
        pPauseLabel.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.35f);

        GameObject pObject1 = transform.Find("Button01").gameObject;
        // The current positions are the final layout. Each button is moved away and tweened back
        // over 0.4 seconds: Button01 from 10 units below, Button02 from the bottom-right corner,
        // Button03 from the bottom-left.
        float pX1 = pObject1.transform.position.x;
        float pY1 = pObject1.transform.position.y;
        pObject1.transform.position = new Vector3(pX1, pY1 - 10, 0);
        pObject1.transform.DOMove(new Vector3(pX1, pY1, 0), 0.40f);

        GameObject pObject2 = transform.Find("Button02").gameObject;
        float pX2 = pObject2.transform.position.x;
        float pY2 = pObject2.transform.position.y;
        pObject2.transform.position = GetRigthCorner();
        pObject2.transform.DOMove(new Vector3(pX2, pY2, 0), 0.40f);

        GameObject pObject3 = transform.Find("Button03").gameObject;
        float pX3 = pObject3.transform.position.x;
        float pY3 = pObject3.transform.position.y;
        pObject3.transform.position = GetLeftCorner();
        pObject3.transform.DOMove(new Vector3(pX3, pY3, 0), 0.40f);
    }

    private Vector3 GetLeftCorner()
    {
        Vector3 pVec = new Vector3(0, 0, 0);
        // In screen coordinates (0, 0) is the bottom-left corner. Converting it gives a world
        // point, with z forced to 0 for the UI.
        pVec = Camera.main.ScreenToWorldPoint(pVec);
        pVec.z = 0;

        return pVec;
    }

    private Vector3 GetRigthCorner()
    {
        Vector3 pVec = new Vector3(Screen.width, 0, 0);
        pVec = Camera.main.ScreenToWorldPoint(pVec);
        pVec.z = 0;

        return pVec;
    }

    private void ButtonClick(GameObject pObject)
    {
        TCSound.PlaySound(SoundType.kButtonSound);
        // While a dialog is open, clicks only play the button sound.
        if (GameDefine.kIsShowDlg)
        {
            return;
        }

        if (pObject.name == "Button01")
        {
            RemoveSelf();
            // The pause flag is cleared after the menu objects are queued for destruction.
            GameDefine.kIsGamePause = false;
        }
        else if (pObject.name == "Button02")
        {
            SceneManager.LoadScene("GameLayer");
        }
        else if (pObject.name == "Button03")
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    private void RemoveSelf()
    {
        for (int i = 0; i < 3; i++)
        {
            string pName = "Button0" + (i + 1).ToString();
            GameObject pButton = transform.Find(pName).gameObject;
            Destroy(pButton);
        }
        Destroy(gameObject);
    }
}
