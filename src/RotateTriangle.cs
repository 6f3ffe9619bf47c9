/*
 * Spins this object about z at mRoateSpeed degrees per second, setting the angle back to 0 at 360.
 */
using UnityEngine;

public class RotateTriangle:MonoBehaviour
{

	[SerializeField]
	private float mRoateSpeed = 80f;

	private float mAngleZ = 0;
	void Update(){
		mAngleZ += mRoateSpeed * Time.deltaTime;
		if (mAngleZ >= 360) {
			mAngleZ = 0;
		}
		this.transform.localEulerAngles = new Vector3 (0, 0, mAngleZ);
	}

}
