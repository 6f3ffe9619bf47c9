/*
 * Spins this turret, and after each half second of spinning (only while on camera and unpaused) it
 * stops, waits 0.15s and fires a bullet from one barrel. It then punches that barrel to a stored
 * recoil point and back. A different barrel is chosen at random, and spinning resumes one second
 * later. Awake needs children named Gun1 to GunN, one for each child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RotateGun : MonoBehaviour
{
	private float mRotateSpeed = 100;
	private float mTimeVar = 0.5f;

	private int mCurrentMoveGunNum = 0;

	/// <summary>
	/// Parallel lists: index k holds barrel Gun(k+1) and its recoil target point.
	/// </summary>
	private List<GameObject> mGunList = new List<GameObject>();
	private List<Vector3>mGunPointList = new List<Vector3>();
	private float mAngle = 0f;
	private float mTimeIndex = 0;
	private bool mIsAbleRotate = true;
	// Use this for initialization
	void Awake ()
	{
		float len = 1;
		Vector3 selfPos = new Vector3 (0, 0, 0);
		for(int i = 1;i <= this.transform.childCount;i++){
			string gunName = "Gun" + i.ToString ();
			// Every child must follow the GunN naming, because Find returns null for a missing
			// name and .gameObject then throws.
			GameObject gun = this.transform.Find (gunName).gameObject;
			//存储gun
			mGunList.Add (gun);
			// Recoil target taken from TCVector using the barrel's local position, the local
			// origin and distance 1.
			Vector3 gunPos = TCVector.GetPointWhenAMoveToBByDistance(gun.transform.localPosition,selfPos,len);
			//存储gun的点
			mGunPointList.Add (gunPos);
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (GameDefine.kIsGamePause)
			return;
		if (!MyCamera.GetIntance ().IsInCamera (this.gameObject))
			return;
				
		if (mIsAbleRotate) {
			RotateGuns ();
			mTimeIndex += Time.deltaTime;
			if (mTimeIndex > mTimeVar) {
				// Clearing the flag stops both spinning and the timer until SetAbleRotate sets it
				// again.
				mIsAbleRotate = false;
				StartCoroutine (GunMove ());
				mTimeIndex = 0;
			}
		}
	}

	private void RotateGuns(){
		
		mAngle += (Time.deltaTime * mRotateSpeed);
		// Keeps the angle in [0, 360).
		if (mAngle >= 360 - 0) {
			mAngle -= 360;
		}
		this.transform.localEulerAngles = new Vector3(0,0,mAngle);
	}

	IEnumerator GunMove(){
		yield return new WaitForSeconds (0.15f);
		// Start position is read after the wait, so the barrel returns to where it was.
		Vector3 pGunPoint1 = mGunList [mCurrentMoveGunNum].transform.localPosition;
		Vector3 pGunPoint2 = mGunPointList [mCurrentMoveGunNum];
		float t = 0.1f;

		Sequence pSequence = DOTween.Sequence ();
		//枪管运动
		pSequence.Append (mGunList[mCurrentMoveGunNum].transform.DOLocalMove (pGunPoint2, t).SetEase(Ease.Linear));
		pSequence.Append (mGunList[mCurrentMoveGunNum].transform.DOLocalMove (pGunPoint1, t).SetEase(Ease.Linear));


		//往墙壁发射子弹
		Vector3 pVec1 = this.transform.position;
		Vector3 pVec2 = mGunList [mCurrentMoveGunNum].transform.position;
		// The direction runs from the turret centre through the barrel, so bullets leave outward
		// along it.
		Vector3 pVec3 = pVec2 - pVec1;

		Fire (pVec3, pVec2,this.gameObject);
		//新的枪管
		GetNewNum ();
		StartCoroutine (SetAbleRotate ());
	}

	//攻击哪根枪管
	private void GetNewNum(){
		// Draws again until the index differs, so one barrel never fires twice in a row.
		while (true) {
            int r = GameDefine.GetRandNum (0, mGunList.Count);
			if (r != mCurrentMoveGunNum) {
				mCurrentMoveGunNum = r;
				break;
			}
		}

	}

	IEnumerator SetAbleRotate(){
		yield return new WaitForSeconds (1);
		mIsAbleRotate = true;
	}

	private void Fire(Vector3 pDirection,Vector3 pPoint,GameObject gameObject){
		Bullet.CreateBullet(BulletType.kBullet_Normal,true,pDirection,pPoint, gameObject);
	}

}
