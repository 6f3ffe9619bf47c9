/*
 * Enemy tank whose turret now and then turns toward the player, recoils its gun, fires, turns back
 * to zero and then moves again, and which is knocked back when hit. The cycle runs through
 * mEnemyTankState: kMove → kRotateTower → kFire → kRotateBackTower → kTankStop → BeginMove after
 * 0.3s. A hit switches to kTankHurt, slows the knockback velocity over several speed updates, then
 * stops. Update runs ListenRotate and RotateTowerGun before the base update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RotateTank:EnemyTank
{
	protected GameObject mTower;
	protected GameObject mGun; //炮头

	protected float mAutoRotateGunTimeIndex = 0;
	protected float mRotateSpeed = 200;

	protected float mTargetAngle = 0;
	protected float mCurrentTowerAngle = 0;

	protected int mTankHurtExcuteNum = 0;  //击中后箱后平移的次数
	protected float mTankHurtBackSpeed = 0;
	protected Vector3 mTankHurtBulletDirection = new Vector3();
	protected float mTankHurtSpeedPlus = 0;

	//角度变化方式
	protected bool mIsAngleAdd = true;   // 大于,true,小于false

	protected override void Awake ()
	{
		mTower = this.transform.Find ("Tower").gameObject;
		mGun = this.transform.Find ("Tower/Gun").gameObject;

		// Needs mTower and mGun, so both Find calls must come first.
		ChangeTankPic ();
		base.Awake ();
	}

	protected void ChangeTankPic(){
		// A skin number of 3 loads "Sprite/Tank/Tank03_01", "_02" and "_03" for hull, tower and
		// gun.
		int skinNum = GameDefine.GetRandNum (2,6);
		string file_0 = "Sprite/Tank/Tank0" + skinNum + "_01";
		string file_1 = "Sprite/Tank/Tank0" + skinNum + "_02";
		string file_2 = "Sprite/Tank/Tank0" + skinNum + "_03";
		Sprite sprite_0 = Resources.Load (file_0, typeof(Sprite)) as Sprite;
		Sprite sprite_1 = Resources.Load (file_1, typeof(Sprite)) as Sprite;
		Sprite sprite_2 = Resources.Load (file_2, typeof(Sprite)) as Sprite;
		this.GetComponent<SpriteRenderer> ().sprite = sprite_0;
		mTower.GetComponent<SpriteRenderer> ().sprite = sprite_1;
		mGun.GetComponent<SpriteRenderer> ().sprite = sprite_2;
	}
	// Update is called once per frame
	protected override void Update ()
	{
		ListenRotate ();
		RotateTowerGun ();
		base.Update ();
	}

	protected override void UpdateSpeed ()
	{
		// While hurt, the slowing knockback replaces the base movement speed.
		if (mEnemyTankState == EnemyTankState.kTankHurt) {
			UpdateTankBackSpeed ();
		}
		else {
			base.UpdateSpeed ();
		}
	}

	//监听旋转炮筒
	protected virtual void ListenRotate(){
		if (mIsDead)
			return;
		if (GameDefine.kIsGamePause)
			return;
		if (mIsFrozen)
			return;
		if (mEnemyTankState != EnemyTankState.kMove) 
			return;
		
		mAutoRotateGunTimeIndex += Time.deltaTime;
		// The timer is reset only when on camera, so an off-screen tank rolls as soon as it comes
		// into view.
		if (mAutoRotateGunTimeIndex > 0.5f) {
			if (MyCamera.GetIntance ().IsInCamera (this.gameObject)) {
				mAutoRotateGunTimeIndex = 0;
				// Only a roll of 0 starts an attack.
				int r = GameDefine.GetRandNum (0, 5);
				if (r == 0) {
					BeginRotateGun ();
				}
			}
		}
	}


	//更新炮筒和炮头
	protected void RotateTowerGun(){
		if (mEnemyTankState == EnemyTankState.kRotateTower || mEnemyTankState == EnemyTankState.kRotateBackTower) {
			// Direction comes from ComputeRotateDirection, chosen when the turn started.
			if (mIsAngleAdd) {
				mCurrentTowerAngle += Time.deltaTime * mRotateSpeed;
				//反过来
			} else {
				mCurrentTowerAngle -= Time.deltaTime * mRotateSpeed;
			}

			mTower.transform.localEulerAngles = new Vector3 (0, 0, mCurrentTowerAngle);
			if (isTwoAngleEqual (mCurrentTowerAngle, mTargetAngle)) {
				// Snaps to the exact target once it is within tolerance.
				mTower.transform.localEulerAngles = new Vector3 (0, 0, mTargetAngle);
				//如果获取到角度回来，开火
				if (mEnemyTankState == EnemyTankState.kRotateTower) {
					GunMoveAndFire ();
				}
				//如果回到原来角度
				if (mEnemyTankState == EnemyTankState.kRotateBackTower) {
					mEnemyTankState = EnemyTankState.kTankStop;
					StartCoroutine (SetAbleMove ());
				}
			}
		}
	}

	//判断两个角度是否一致
	protected bool isTwoAngleEqual(float pA,float pB){
		float diff = 0;
		if (pA > pB) {
			diff = pA - pB;
		} else {
			diff = pB - pA;
		} 
		// Reduces the gap modulo 360: pA=364, pB=0 gives diff 364, turnNum 1, diffIn360 4. That is
		// below 1.5×(1/60)×200 = 5 at 60fps, so the angles count as equal.
		int wholeDiff = (int)diff;
		int turnNum = wholeDiff / 360;
		float diffIn360 = diff - 360 * turnNum;
			
		if (diffIn360 < 1.5 * Time.deltaTime * mRotateSpeed) {
			return true;
		}
		return false;
	}

	//开始旋转炮筒
	protected void BeginRotateGun(){
		mIsMove = false;
		float hullAngle = GetAngleByDirection (mMoveDirection);
		float playerAngle = TCVector.GetAngleTwoPoint (this.transform.position, GameLayer.GetInstance().mTank.transform.position);
		// Tower is a child of the hull, so its local target is the player bearing minus the hull
		// heading.
		float resAngle = playerAngle - hullAngle;
		mTargetAngle = resAngle;
		mEnemyTankState = EnemyTankState.kRotateTower;
		mCurrentTowerAngle = mTower.transform.localEulerAngles.z;
		// False means the tower is already aligned, so the tank fires at once.
		if (!ComputeRotateDirection (mCurrentTowerAngle,mTargetAngle)) {
			//角度一样了，直接发射子弹
			mTower.transform.localEulerAngles = new Vector3 (0, 0, mTargetAngle);
			GunMoveAndFire ();
		}
	}

	//计算旋转炮头方式，true：from低角度到高角度，false：反之
	//arg1：当前角度
	//arg2：目标角度
	protected bool ComputeRotateDirection(float pAngle,float pTargetAngle){
		bool res = false;

		int add = 0;
		int reduce = 0;

		float currentAngleAdd = pAngle;
		float currentAngleReduce = pAngle;

		// Steps up and down by one frame's rotation, counting steps until each reaches the target;
		// it uses the current deltaTime, as RotateTowerGun does.
		while (true) {
			if (isTwoAngleEqual (currentAngleAdd, pTargetAngle)) {
				break;
			}
			currentAngleAdd += Time.deltaTime * mRotateSpeed;
			add++;
		}

		while (true) {
			if (isTwoAngleEqual (currentAngleReduce, pTargetAngle)) {
				break;
			}
			currentAngleReduce -= Time.deltaTime * mRotateSpeed;
			reduce++;
		}


		// Example with step 5: from 0 to 90, going up needs 17 steps and going down needs 54, so
		// the angle increases; ties also increase.
		if (add > reduce) {
			res = false;
		} else {
			res = true;
		}

		mIsAngleAdd = res;

		// A zero count means the start angle already matches, so no turn is needed.
		if (add == 0 || reduce == 0) {
			return false;
		}
		return true;
	}

	//枪管运动
	protected void GunMoveAndFire(){
		//状态发生变化
		mEnemyTankState = EnemyTankState.kFire;
		// Gun slides 0.25 local units along -x and back, 0.05s each way, and only then fires.
		float moveLen = 2.5f / 10;
		Vector3 pVec = mGun.transform.localPosition;
		Vector3 pTargetVec = pVec;
		pTargetVec.x -= moveLen;


		float time = 0.05f;
		Sequence pSequence = DOTween.Sequence ();
		pSequence.Append (mGun.transform.DOLocalMove (pTargetVec, time).SetEase(Ease.Linear));
		pSequence.Append (mGun.transform.DOLocalMove (pVec, time).SetEase(Ease.Linear)).OnComplete (EnemyTankFire);
	}

	protected void EnemyTankFire(){
		// A hit or a hole during the recoil has already ended this attack.
		if (mEnemyTankState != EnemyTankState.kFire)
			return;
		//每次攻击结束，重置位置
		mTower.transform.localPosition = new Vector3 (0, 0, 0);
		// Same rest position as ResetTowerGun.
		mGun.transform.localPosition = new Vector3 (0.298f, 0, 0);
		//直的子弹
		Fire (BulletType.kBullet_Normal);
		StartCoroutine (SetRotateBack ());
	}

	//发射子弹
	public override void Fire (BulletType pType)
	{
		if (mIsDead)
			return;
		if (GameDefine.kIsGamePause)
			return;
		//获取炮头子弹和台子位置
		Vector3 pVec = mGun.transform.position;
		Vector3 pSelfVec = mTower.transform.position;
		Vector3 pDirection = pVec - pSelfVec;
		float len = 1f/20;
		// Spawn point is set by TCVector from the gun and tower positions with distance 1/20; the
		// direction runs tower→gun.
		Vector3 qVec = TCVector.GetPointWhenAMoveToBByDistance (pVec, pSelfVec, len);
		Bullet.CreateBullet(pType, mIsEnemy,pDirection,qVec, this.gameObject);
	}

	//旋转炮筒和台子
	protected void ResetAngle(){
		mTargetAngle = 0;
		mEnemyTankState = EnemyTankState.kRotateBackTower;
		mCurrentTowerAngle = mTower.transform.localEulerAngles.z;
		// Already at zero: skip the turn back and go straight to stopping.
		if (!ComputeRotateDirection (mCurrentTowerAngle,mTargetAngle)) {
			mTower.transform.localEulerAngles = new Vector3 (0, 0, 0);
			mEnemyTankState = EnemyTankState.kTankStop;
			StartCoroutine (SetAbleMove ());
		}
	}

	IEnumerator SetRotateBack(){
		yield return new WaitForSeconds (0.5f);
		ResetAngle ();
	}

	IEnumerator SetAbleMove(){
		yield return new WaitForSeconds (0.3f);
		//设置可以移动
		BeginMove (mMoveDirection);
	}

	//敌方Tank攻击后退
	public void EnemyTankHurtAndBack(Vector3 pBulletDirection,BulletType pBulletType){

		ResetTowerGun ();

		//设置为击中状态
		mEnemyTankState = EnemyTankState.kTankHurt;
		mIsMove = false;

		//停止旋转炮筒
		StopAllCoroutines();

		mTankHurtExcuteNum = 6;
		mTankHurtBackSpeed = 20;
		mTankHurtBulletDirection = pBulletDirection;

		if (pBulletType == BulletType.kBullet_Bounce)
			mTankHurtExcuteNum = 15;

		if (pBulletType == BulletType.kBullet_Fast)
			mTankHurtExcuteNum = 20;

		// Normal hit: 20/6 ≈ 3.33 less speed per update over 6 updates; fast bullets spread it
		// over 20.
		mTankHurtSpeedPlus = mTankHurtBackSpeed / mTankHurtExcuteNum;

		Vector3 v = TCVector.GetSpeed(new Vector3(0,0,0),mTankHurtBulletDirection,mTankHurtBackSpeed);
		mBody.velocity = v;
	}

	//碰到箱子回来以后，速度停止
	protected void TankHurtBackStop(){
		mBody.velocity = new Vector3 (0, 0, 0);
		mEnemyTankState = EnemyTankState.kTankStop;
		//可以改变方向
		mIsAbleChangeDirection = true;
		StartCoroutine (SetAbleMove());
	}

	//更新箱子子弹平移速度
	protected void UpdateTankBackSpeed(){
		if (mEnemyTankState != EnemyTankState.kTankHurt)
			return;
		mTankHurtBackSpeed -= mTankHurtSpeedPlus;
		mTankHurtExcuteNum--;
		// Guards against rounding pushing the speed below zero.
		if (mTankHurtBackSpeed < 0) {
			mTankHurtBackSpeed = 0;
		}
		// The last update stops the tank instead of setting a new velocity.
		if (mTankHurtExcuteNum <= 0) {
			TankHurtBackStop ();
		} else {
			//修改速度
			Vector3 v = TCVector.GetSpeed(new Vector3(0,0,0),mTankHurtBulletDirection,mTankHurtBackSpeed);
			mBody.velocity = v;
		}
	}

	//重置炮筒和炮塔方向
	private void ResetTowerGun(){
		mTower.transform.localPosition = new Vector3 (0, 0, 0);
		mGun.transform.localPosition = new Vector3 (0.298f,0,0);
		mTower.transform.localEulerAngles = new Vector3 (0, 0, 0);
	}

	protected override void SetTankIsSendToHole(bool pVar){
		StopAllCoroutines ();
		ResetTowerGun ();
		// True parks the tank with turning blocked; false resumes moving with the direction timer
		// reset.
		if (pVar) {
			mEnemyTankState = EnemyTankState.kTankStop;
			mIsMove = false;
			mIsAbleChangeDirection = false;
		} else {
			mEnemyTankState = EnemyTankState.kMove;
			mIsMove = true;
			mIsAbleChangeDirection = true;
			mAutoChangeTimeIndex = 0;
		}

		base.SetTankIsSendToHole (pVar);
	}
}
