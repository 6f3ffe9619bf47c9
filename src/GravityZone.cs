/*
 * While a collider tagged "MyBall" is inside this trigger, its Rigidbody2D gravity scale is
 * mGravityScale. Leaving sets it to 0.01, not back to any earlier value.
 */
using UnityEngine;


/// <summary>
///  重力场
/// </summary>
public class GravityZone : MonoBehaviour {

    //重力大小
    [SerializeField]
    private float mGravityScale = 1f;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if( collision.tag == "MyBall" )
        {
            SetGravity(collision.gameObject, mGravityScale);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if( collision.tag == "MyBall" )
        {
            SetGravity(collision.gameObject, 0.01f);
        }
    }

    /// <summary>
    /// Requires a Rigidbody2D on the ball.
    /// </summary>
    private void SetGravity(GameObject pBall, float pGravity)
    {
        pBall.GetComponent<Rigidbody2D>().gravityScale = pGravity;
    }
}
