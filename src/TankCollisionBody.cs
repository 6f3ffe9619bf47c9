/*
 * Flag for one side of a tank that is set when a trigger tagged Ground, Brick, NewBrick, Lake or
 * Gate enters and cleared when one leaves.
 */
using UnityEngine;

public class TankCollisionBody : MonoBehaviour
{
    [HideInInspector]
    public bool mIsCollision = false;

    private void OnTriggerEnter2D(Collider2D collision)
    {    
        if(IsAble(collision.tag))
        {
            mIsCollision = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (IsAble(collision.tag))
        {
            // This is a single flag, not a count, so leaving any blocking collider clears it even
            // if another one still overlaps.
            mIsCollision = false;
        }
    }

    private bool IsAble(string pType)
    {
        if(pType == "Ground" || pType == "Brick" || pType == "NewBrick" || pType == "Lake" || pType == "Gate")
        {
            return true;
        }

        return false;
    }
}
